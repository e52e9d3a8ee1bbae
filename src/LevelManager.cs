/*
 * Singleton that reads the current level's levelButtonRight value into buttonRight on request.
 */
using UnityEngine;


public class LevelManager : Singleton<LevelManager>
{
  public int buttonRight;
  LevelController _levelController;
  protected override void Awake()
  {
      base.Awake();
  }


  void Start()
  {
        _levelController= Singleton<LevelController>.Request();
  }

  // Update is called once per frame
  void Update()
  {
      
  }

  public void SetButtonRight()
  {
      // Needs Start to have fetched the LevelController; reads the first LevelBaseController under
      // the current level object.
      buttonRight = _levelController.currentLevelObject.GetComponentInChildren<LevelBaseController>().levelButtonRight;
  }

  public void ResetAllParameters()
  {
        
  }
}
