/*
 * Fires bullets toward the mouse cursor and models weapon heat kept in GameManager.Instance.Heat.
 * Each Shoot spawns a rotated bullet, plays its sound and the muzzle particles, and adds heat.
 * Once heat passes 1, the gun jams for _weaponOverheatDelay real-time seconds. Update cools heat
 * every frame and tints the gun sprite from a gradient keyed on heat.
 */
using IxriFen.ShootyBird.Assets.Scripts.Localization;
using UnityEngine;

public class BulletSpawnController : MonoBehaviour
{
    [SerializeField]
    private GameObject _bulletPrefab;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private float _weaponOverheatDelay = 1.0f;

    [SerializeField]
    private float _weaponShotHeat = 0.1f;

    [SerializeField]
    private float _weaponOverCooldownRate = 0.5f;

    [SerializeField]
    private SpriteRenderer _gunImage;

    [SerializeField]
    private Gradient _gunHeat;

    /// <summary>
    /// Real-time moment of the last jam. Starting at -10 means -10 + 1 is below any startup time,
    /// so the first shots are never blocked.
    /// </summary>
    private float _weaponJam = -10.0f;

    private AudioSource shootBirdSound;

    void Update()
    {
        if (GameManager.Instance.Heat > 0)
        {
            GameManager.Instance.Heat -= _weaponOverCooldownRate * Time.deltaTime;
        }
        _gunImage.GetComponent<Renderer>().material.color = _gunHeat.Evaluate(GameManager.Instance.Heat);
    }

    private void SetJam()
    {
        _weaponJam = Time.realtimeSinceStartup;
    }

    private void Spawn(Quaternion rot)
    {
        GameObject bullet = Instantiate(_bulletPrefab);
        bullet.transform.position = this.transform.position;
        bullet.transform.rotation = rot;

        shootBirdSound = bullet.GetComponent<AudioSource>();
        // Each shot gets a pitch between 0.8 and 1.2, so repeated shots don't sound identical.
        shootBirdSound.pitch = Random.Range(0.8f, 1.2f);
        shootBirdSound.Play();

        if(_particleSystem != null)
        {
            _particleSystem.Clear();
            _particleSystem.Play();
        }
    }

    public void Shoot()
    {
        // While jammed, shots are dropped and add no heat. For example, a jam at 4.0 s with a 1 s
        // delay lets shooting resume at 5.0 s.
        if(Time.realtimeSinceStartup < _weaponJam + _weaponOverheatDelay)
        {
            return;
        }

        Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mousePos.z = 0;
        // Rotation turns down onto the cursor-to-gun vector, in world space with z flattened to 0,
        // so the bullet's up points at the cursor from any gun position.
        Quaternion rot = Quaternion.FromToRotation(Vector3.down, this.transform.position - mousePos);

        Spawn(rot);

        GameManager.Instance.Heat += _weaponShotHeat;
        // Heat can pass 1 from any level just below it; for example, 0.95 plus a 0.1 shot gives
        // 1.05 and starts the jam.
        if(GameManager.Instance.Heat > 1)
        {
            SetJam();
        }
    }
}
