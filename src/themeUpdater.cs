using UnityEngine;

public class themeUpdater : MonoBehaviour
{
    public GameObject root;

    // Start is called before the first frame update
    void Start()
    {
        string theme = WorldsManager.Instance.CurrentWorld.prefab;
        // Resources.Load returns null for an unknown prefab path, and Instantiate then throws.
        var toClone = Instantiate(Resources.Load(theme, typeof(GameObject))) as GameObject;
        toClone.transform.parent = root.transform;
        toClone.transform.SetAsFirstSibling();
    }

    // Update is called once per frame
    void Update() { }
}
