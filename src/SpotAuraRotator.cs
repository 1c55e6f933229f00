/*
 * Spins this object about its up axis and keeps two particle auras spread apart by size, emitting
 * in proportion to it.
 */
using UnityEngine;

public class SpotAuraRotator : MonoBehaviour
{
    [SerializeField] private ParticleSystem aura1;
    [SerializeField] private ParticleSystem aura2;
    [SerializeField] private float speed;
    [SerializeField] private float size;

    public float Size
    {
        get { return this.size; }
        set
        {
            if (this.size == value) return;

            this.size = value;
            this.UpdateAuras();
        }
    }

    private void Start()
    {
        this.UpdateAuras();
    }

    private void Update()
    {
        this.UpdateAuras();

        // Turns speed × 50 degrees per second, so speed 1 gives 50 degrees per second.
        this.transform.Rotate(Vector3.up, this.speed * Time.deltaTime * 50);
    }

    private void UpdateAuras()
    {
        // Size 2 places the auras at x = 1 and x = −1, mirrored about the pivot.
        this.UpdateAura(this.aura1, this.size / 2);
        this.UpdateAura(this.aura2, -this.size / 2);
    }

    private void UpdateAura(ParticleSystem aura, float x)
    {
        var local = aura.transform.localPosition;
        local.x = x;
        aura.transform.localPosition = local;
        var emission = aura.emission;
        var rate = emission.rate;
        // Equal minimum and maximum give a constant rate of size × 20, so size 2 emits 40 per
        // second.
        rate.constantMax = this.size * 20;
        rate.constantMin = this.size * 20;
        emission.rate = rate;
    }
}
