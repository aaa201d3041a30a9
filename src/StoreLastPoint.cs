using UnityEngine;

public class StoreLastPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// When the conveyor reaches this point, the whole parent object is destroyed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Conveyor"))
        {
            Destroy(transform.parent.gameObject);
        }
    }
}
