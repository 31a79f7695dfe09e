using UnityEngine;

public class BirdController : MonoBehaviour
{
    [SerializeField]
    private float _speed = 3.0f;

    /// <summary>
    /// Set on the bad bird prefab: hitting it ends the game.
    /// </summary>
    [SerializeField]
    private bool _isBad;

    /// <summary>
    /// Set by GameManager right after the bird is spawned.
    /// </summary>
    public Vector3 DestinationTarget { get; set; }

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, DestinationTarget, _speed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Only bullets count; birds that cross each other pass through.
        if (!other.CompareTag("Bullet"))
        {
            return;
        }

        if (_isBad)
        {
            GameManager.Instance.StartGameOverScreen();
        }
        else
        {
            GameManager.Instance.Score += 1;
            Destroy(other.gameObject);
            Destroy(this.gameObject);
        }
    }
}
