using DG.Tweening;
using UnityEngine;

public class PunchMachineController : MonoBehaviour
{
    public GameObject punch;
    public GameObject puchPosition;
    Vector3 startPosition;
    // Start is called before the first frame update
    void Start()
    {
        startPosition = punch.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Activate()
    {
        // Strikes in 0.1 seconds, then returns to the Start position over 1 second.
        punch.transform.DOMove(puchPosition.transform.position,.1f).OnComplete(()=> {
punch.transform.DOMove(startPosition,1f);
        });
    }
}
