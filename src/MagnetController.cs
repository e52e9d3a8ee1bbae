using UnityEngine;

public class MagnetController : MonoBehaviour
{
    public bool isMagnetic;
    public LevelBaseController _levelBaseController;
    LevelController levelController;
    public float speed;
    private MetalMovement[] _metalMovements;
    
    
    // Start is called before the first frame update
    void Start()
    {
        levelController = Singleton<LevelController>.Request();
        // The metal list is built now and rebuilt every time a level finishes loading.
        GetMetalsOnLevel();
        levelController.onLevelLoaded.AddListener(GetMetalsOnLevel);
    }

    void GetMetalsOnLevel()
    {
        // Active metal pieces only, under the level base this magnet was given.
        _metalMovements = _levelBaseController.GetComponentsInChildren<MetalMovement>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isMagnetic)
        {
            foreach (var metal in _metalMovements)
            {
                Rigidbody metalRb = metal.gameObject.GetComponent<Rigidbody>();
                Vector3 lookAt = transform.position - metal.gameObject.transform.position;
                // Speed grows with distance; a piece 3 units away with speed 2 moves at 6
                // units per second and slows to zero at the magnet.
                metalRb.velocity = lookAt*speed;
            }
        }
    }
}
