using UnityEngine;

public class widthScaler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // E.g. aspect 0.5625: 1451.25 / 2048 ≈ 0.709, so a scale of 1 becomes about 0.709.
        float width = Camera.main.aspect * 2580;
        float f = 1-(width / 2048);


        this.transform.localScale -= new Vector3(f, f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
