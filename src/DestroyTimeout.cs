/*
 * Destroys its GameObject once _timeToLive seconds of game time have passed since Start, checking
 * every physics step.
 */
using UnityEngine;

public class DestroyTimeout : MonoBehaviour
{
    private float _time;

    [SerializeField]
    private float _timeToLive = 10;

    void Start()
    {
        _time = Time.time;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if(Time.time > _time + _timeToLive)
        {
            Destroy(this.gameObject);
        }
    }
}
