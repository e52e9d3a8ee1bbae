using UnityEngine;

public class BeeChase : MonoBehaviour
{
    public float speed = 10f;
    public bool isActive;
    public GameObject target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void FixedUpdate()
    {
        if (isActive)
        {
            float step = speed * Time.deltaTime; // calculate distance to move
            Vector3 enemyPos = target.transform.position;
            // Aims at a fixed height of 10 rather than the enemy's own y.
            enemyPos.y = 10;
            transform.position = Vector3.MoveTowards(transform.position, enemyPos, step);

        }
    }
}
