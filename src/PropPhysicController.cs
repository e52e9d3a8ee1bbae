/*
 * Breakable prop that shatters on its first hit from an object tagged "Cannon". On that hit it
 * plays a random clip and disables its own collider. It gives every child a collider and a
 * non-kinematic Rigidbody, then fades each child's material out over one second after a one-second
 * delay and destroys the piece. canBreak blocks any later cannon hit. A "Spikes" hit only makes
 * the prop's own Rigidbody non-kinematic.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PropPhysicController : MonoBehaviour
{
    private MaterialController _materialController;
    private PhysicController _physicController;
    bool canBreak = true;

    void Start()
    {
        _physicController = Singleton<PhysicController>.Request();
        _materialController = Singleton<MaterialController>.Request();

    }

    void Update()
    {
        
    }


    public void OnCollisionEnter(Collision col)
    {
        if (col.transform.tag == "Spikes")
        {
            Debug.Log("stabilazed");
            gameObject.GetComponent<Rigidbody>().isKinematic = false;
        }
        
        if (col.transform.tag == "Cannon" && canBreak == true)
        {
            // The integer Random.Range excludes its upper bound, so the index always falls inside
            // the clip list.
            Singleton<SoundController>.Instance.PlayAudio(Singleton<SoundController>.Instance.Clips[ UnityEngine.Random.Range(0, Singleton<SoundController>.Instance.Clips.Count)], false, 1,0,0.1f);

            GetComponent<Collider>().enabled = false;
            var transforms = gameObject.GetComponentsInChildren<Transform>();
            var pieces = new List<Transform>();
            pieces.AddRange(transforms);
            // The first entry is this object's own transform. Removing it means only the children
            // break apart and fade, while the root stays.
            pieces.Remove(pieces[0]);
            foreach (var piece in pieces)
            {
                if (piece.GetComponent<Collider>() == null)
                {
                    piece.gameObject.AddComponent<BoxCollider>();
                }

                
                if (piece.GetComponent<Rigidbody>() == null)
                {
                    piece.gameObject.AddComponent<Rigidbody>().isKinematic = false;
                }
                else
                {
                    piece.GetComponent<Rigidbody>().isKinematic = false;
                }

                // Reading material returns a per-renderer instance, so fading one piece does not
                // change the shared material used by other props.
                var material = piece.GetComponent<MeshRenderer>().material;

                _materialController.ChangeRenderMode(material, MaterialController.BlendMode.Fade);

               material.DOFade(0, 1).SetDelay(1).OnComplete((() =>
               {
                   Destroy(piece.gameObject);
               }));
            }
            canBreak = false;

        }
    }
}
