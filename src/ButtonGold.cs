/*
 * A one-shot button. When pressed while desk buttons are touchable and the skin panel is closed,
 * it plays the level's gold particle, sends every enemy toward that particle's collider and
 * deactivates itself. SetAllVariables finds the level's GoldController when the level lists a COIN
 * button and switches on its PlatformOpen child.
 */
using UnityEngine;

public class ButtonGold : ButtonController
{
    GoldController gold;
    ParticleSystem goldParticle;
    protected override void Start()
    {
        base.Start();
       
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (_deskController.buttonsCanToucheable && !skinPanel.isPanelActive)
        {
            // Both gates above must pass first; clearing isActive then makes the press work only
            // once.
            if (isActive)
            {
                isActive = false;
                // Touch is turned off for every desk button, not just this one.
                _deskController.buttonsCanToucheable = false;
                goldParticle.Play();
                // The collider on the gold particle's object is the area that enemies are sent to.
                Singleton<EnemyController>.Instance.AllEnemiesGoToAArea(goldParticle.GetComponent<Collider>());
                _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());

            }
        }
    }

    protected override void SetAllVariables()
    {
        
        base.SetAllVariables();
        foreach (LevelBaseController.LevelButtons button in levelBase.buttons)
        {
            if (button.type == ButtonType.COIN)
            {
                gold = levelBase.GetComponentInChildren<GoldController>();
                goldParticle= gold.GetComponent<ParticleSystem>();
                if(gold!=null)
                {
                    // Passing true lets GetComponentInChildren find a PlatformOpen that is still
                    // inactive, which is then switched on.
                    gold.GetComponentInChildren<PlatformOpen>(true).gameObject.SetActive(true);
                }
             
            }
        }
    }


}
