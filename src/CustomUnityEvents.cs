/*
 * Serializable subclasses of UnityEvent for bool, int, float, Vector3 and GameObject, so events
 * with one such argument can be shown and wired in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventFlag : UnityEvent<bool>
{
}

[System.Serializable]
public class UnityEventInt : UnityEvent<int>
{
}

[System.Serializable]
public class UnityEventFloat : UnityEvent<float>
{
}

[System.Serializable]
public class UnityEventVector3 : UnityEvent<Vector3>
{
}

[System.Serializable]
public class UnityEventGameObject : UnityEvent<GameObject>
{
}
