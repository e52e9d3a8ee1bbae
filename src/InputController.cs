/*
 * A singleton that turns a single finger's touch phases into Vector3 events, checked every frame
 * in Update. GetMouseInput raises the same events for the left mouse button. It tells stationary
 * from moving by comparing the position with the previous call's position.
 */
using UnityEngine;

public class InputController : Singleton<InputController>
{

    private GameController gameController;
    public UnityEventVector3 onTouchStarted = new UnityEventVector3();
    public UnityEventVector3 onTouchMove = new UnityEventVector3();
    public UnityEventVector3 onTouchStationary = new UnityEventVector3();
    public UnityEventVector3 onTouchEnded = new UnityEventVector3();

    private Vector3 previousMousePosition;

    protected override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // Request returns the GameController singleton.
        gameController = Singleton<GameController>.Request();
    }

    void Update()
    {
        GetTouchInput();
    }

    void GetTouchInput()
    {
        // Events fire only when exactly one finger is down. Multi-touch frames raise nothing, and
        // the Canceled phase is ignored.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                onTouchStarted.Invoke(Input.GetTouch(0).position);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                onTouchMove.Invoke(Input.GetTouch(0).position);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                onTouchStationary.Invoke(Input.GetTouch(0).position);
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                onTouchEnded.Invoke(Input.GetTouch(0).position);
            }
        }
    }

    void GetMouseInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            onTouchStarted.Invoke(Input.mousePosition);
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 pos = Input.mousePosition;
            // A held button counts as stationary when it has moved less than 0.001 pixels since
            // the previous call.
            if (Vector3.Distance(pos, previousMousePosition) < 0.001f)
            {
                onTouchStationary.Invoke(pos);
            }
            else
            {
                onTouchMove.Invoke(Input.mousePosition);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            onTouchEnded.Invoke(Input.mousePosition);
        }

        // The previous position is updated on every call, even with no button held, so the first
        // held frame compares against the last frame's cursor.
        previousMousePosition = Input.mousePosition;
    }
}
