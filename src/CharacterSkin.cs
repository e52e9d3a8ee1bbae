using UnityEngine;

public class CharacterSkin : MonoBehaviour
{
    public Animator anim;
    public SkinType mySkinType;
    public GameObject body;
    public GameObject hips;
    public SkinnedMeshRenderer[] clothing;
    // Start is called before the first frame update
    protected void Start()
    {
        anim = GetComponentInChildren<Animator>();
    }


}
