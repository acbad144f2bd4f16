using UnityEngine;

public class worldResizer : MonoBehaviour
{
    public GameObject sizeObject;

    // Start is called before the first frame update
    void Start()
    {
        var s  = sizeObject.GetComponent<SpriteRenderer>().bounds;
        // Scales so the sprite's half-height maps to 12.9 units, e.g. extents 6.45 give scale 2.
        float n = 12.9f/ s.extents.y ;
        gameObject.transform.localScale = new Vector3(n,n,1);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
