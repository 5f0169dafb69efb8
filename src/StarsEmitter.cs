/*
 * Keeps the last instance woken in the static i, moves its own transform to the world centre of a
 * card or of the played-card target, and emits starCount particles there.
 */
using UnityEngine;

/// <summary>
/// Emits stars where a card was played or trashed.
/// </summary>
public class StarsEmitter : MonoBehaviour
{
    public static StarsEmitter i;

    [SerializeField] RectTransform cardPlayedEmitTarget = default;
    [SerializeField] int starCount = 10;

    ParticleSystem stars;

    void Awake()
    {
        i = this;
        stars = GetComponent<ParticleSystem>();
    }

    public void EmitOnCardPlayedEmitTarget()
    {
        EmitAt(cardPlayedEmitTarget.GetWorldCenter());
    }

    public void EmitOnCard(Card card)
    {
        EmitAt(card.GetComponent<RectTransform>().GetWorldCenter());
    }

    void EmitAt(Vector3 worldPoint)
    {
        // The emitter is moved first so the particles are emitted from that point.
        transform.position = worldPoint;
        stars.Emit(starCount);
    }
}
