/*
 * Scrolls a cloud horizontally at _speed units per second. It starts at twice GameManager's Width
 * to the right and wraps back there once it passes twice Width to the left.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class CloudController : MonoBehaviour
{
    private GameManager _gameManager;
    private SpriteRenderer _spriteRenderer;

    [SerializeField]
    private float _speed;

    // Use this for initialization
    void Start()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _gameManager = GameManager.Instance;
        Debug.Log(_gameManager.Width);

        Vector3 pos = gameObject.transform.position;
        gameObject.transform.position = new Vector3(_gameManager.Width * 2, pos.y, pos.z);
    }

    // Update is called once per frame
    void Update()
    {
        gameObject.transform.position += new Vector3(_speed,0,0) * Time.deltaTime;

        // Only leftward travel (a negative _speed) triggers the wrap; with a Width of 8.8 the
        // cloud loops between 17.6 and -17.6.
        if(gameObject.transform.position.x < -(_gameManager.Width * 2))
        {
            Vector3 pos = gameObject.transform.position;
            gameObject.transform.position = new Vector3(_gameManager.Width * 2, pos.y, pos.z);
        }
    }
}
