using UnityEngine;

/// <summary>
/// One countable species on the counting screen. The count field holds the live tally, which
/// SaveCounting reads and resets to 0.
/// </summary>
public class InsectTypeScript : MonoBehaviour
{
    public string insectName;
    public string info1;
    public string info2;
    public string info3;
    public int count;

    public string id;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
