/*
 * Drives one crew unit on the ship grid. SetTargetTile hands movement to the TileAgent, and the
 * agent reports each tile it reaches back through OnPathProgress. Reaching a tile can pick up a
 * cannonball, load a cannon or start a repair. A repair pauses the agent's path movement until
 * Update finishes it and lets the agent resume. Update also picks animations, switches to an
 * idle-wait animation and sound after a long idle, and flashes the sprite when the unit returns to
 * idle.
 */
using UnityEngine;
using PowerTools;

public class CrewMember : MonoBehaviour
{
    public SpriteAnim m_sprite;
    public AnimationClip m_idleAnimation;
    public AnimationClip m_moveAnimation;
    public AnimationClip m_repairAnimation;
    public AnimationClip m_cryAnimation;
    public AnimationClip m_idleWaitAnimation;

    public TileAgent m_tileAgent;
    public Ship m_ship;

    public GameObject m_cannonball;
    public bool m_carryingCannonball;

    public ShipTile m_repairing;
    public float m_repairTimer;

    public AudioCue m_soundIdleWaiting;
    AudioSource m_audioSourceWaiting;

    /// <summary>
    /// Starts below zero, so the first idle wait needs 16 seconds of idle (from -10 up past 6).
    /// After any non-idle frame the count restarts at 0, so later waits need 6 seconds.
    /// </summary>
    private float m_timeIdle = -10.0f;
    /// <summary>
    /// Starts true so that no flash fires on the first frame.
    /// </summary>
    private bool m_wasIdle = true;
    public Color m_waitingFlashCol = Color.red;

    public void OnSelected()
    {
        SpriteTinter tinter = m_sprite.GetComponent<SpriteTinter>();
        if (tinter != null)
        {
            tinter.StartFlash(new SpriteTinter.FlashTintData()
            {
                m_colour = Color.white,
                m_duration = 0.24f,
                m_rate = 0.12f
            });
        }
    }

    public void SetTargetTile(ObjectTile target)
    {
        // Ordering the tile the crew already stands on skips movement but still flashes.
        if (target != m_tileAgent.m_current)
        {
            // Hides the preview arrow before the real move starts.
            m_tileAgent.PreviewMove(null);
            m_tileAgent.Move(target, OnPathProgress);
            // Mid-repair the repair animation stays; Update switches to the move animation when
            // the repair ends while the path is still running.
            if (!m_repairing)
            {
                m_sprite.Play(m_moveAnimation);
            }
        }

        SpriteTinter tinter = m_sprite.GetComponent<SpriteTinter>();
        if (tinter != null)
        {
            tinter.StartFlash(new SpriteTinter.FlashTintData()
            {
                m_colour = Color.white,
                m_duration = 0.2f,
                m_rate = 0.2f
            });
        }
    }

    public void Reset()
    {
        m_sprite.Play(m_idleAnimation);
    }

    public void Kill()
    {
        m_sprite.Play(m_cryAnimation);
        m_tileAgent.Stop();
        m_repairing = null;
        m_carryingCannonball = false;
        m_cannonball.gameObject.SetActive(false);
    }

    private void OnPathProgress(bool complete, ObjectTile tile)
    {
        if (complete)
        {
            m_sprite.Play(m_idleAnimation);
        }

        // The pickup is checked before the cannon, so on a tile holding both, the crew picks up a
        // ball and loads it in the same call. Only one ball is carried at a time.
        CannonBallPickup pickup = tile.GetFirstContained<CannonBallPickup>();
        if (pickup && !m_carryingCannonball)
        {
            m_carryingCannonball = true;
            m_cannonball.gameObject.SetActive(true);
            m_ship.ConsumeCannonballPickup(pickup);
        }

        Cannon cannon = tile.GetFirstContained<Cannon>();
        if (cannon && m_carryingCannonball)
        {
            m_ship.LoadCannon(cannon);
            m_carryingCannonball = false;
            m_cannonball.gameObject.SetActive(false);
        }

        ShipTile shipTile = tile.GetComponent<ShipTile>();
        if (shipTile && shipTile.m_damaged)
        {
            m_repairing = shipTile;
            m_repairTimer = 2.0f;
            // The pause is set inside the agent's callback, and TileAgent re-reads the flag
            // afterwards, so the crew stays on this tile until Update clears the flag.
            m_tileAgent.m_pathMovementPaused = true;
            m_sprite.Play(m_repairAnimation);
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Takes the agent from this GameObject and replaces any assigned reference.
        m_tileAgent = GetComponent<TileAgent>();

        m_carryingCannonball = false;
        m_cannonball.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_repairing)
        {
            m_repairTimer -= Time.deltaTime;
            // The repair ends when the 2 seconds run out or when the tile is no longer damaged;
            // OnRepair is called in both cases.
            if (m_repairTimer <= 0.0f || !m_repairing.m_damaged)
            {
                m_repairing.OnRepair();
                m_repairing = null;

                if (m_tileAgent.IsPathing())
                {
                    m_sprite.Play(m_moveAnimation);
                }
                else
                {
                    m_sprite.Play(m_idleAnimation);
                }

                // Resuming lets TileAgent continue from the tile it was held on.
                m_tileAgent.m_pathMovementPaused = false;
            }
        }

        if (m_idleWaitAnimation != null)
        {
            if (m_sprite.IsPlaying(m_idleAnimation))
            {
                m_timeIdle += Time.deltaTime;

                // Once the idle-wait animation plays, IsPlaying(idle) is false, so m_timeIdle
                // resets to 0 on the next frame.
                if (m_timeIdle > 6.0f)
                {
                    m_sprite.Play(m_idleWaitAnimation);
                    // The waiting sound starts only once and is held until the idle-wait animation
                    // stops.
                    if (m_audioSourceWaiting == null)
                    {
                        m_audioSourceWaiting = SystemAudio.Play(m_soundIdleWaiting);
                    }
                }
            }
            else
            {
                m_timeIdle = 0.0f;
            }

            if (!m_sprite.IsPlaying(m_idleWaitAnimation))
            {
                SystemAudio.Stop(ref m_audioSourceWaiting, 0.1f);
            }
        }

        if (m_sprite.IsPlaying(m_idleAnimation))
        {
            // Flashes in m_waitingFlashCol only on the frame the idle animation begins.
            if (!m_wasIdle)
            {
                SpriteTinter tinter = m_sprite.GetComponent<SpriteTinter>();
                if (tinter != null)
                {
                    tinter.StartFlash(new SpriteTinter.FlashTintData()
                    {
                        m_colour = m_waitingFlashCol,
                        m_duration = 0.3f,
                        m_rate = 0.15f
                    });
                }
            }

            m_wasIdle = true;
        }
        else
        {
            m_wasIdle = false;
        }
    }

    private void OnDestroy()
    {
        // The waiting sound is stopped only while SystemAudio reports itself valid.
        if (SystemAudio.GetValid())
        {
            SystemAudio.Stop(ref m_audioSourceWaiting, 0.1f);
        }
    }

    void AnimSound(GameObject cue)
    {
        // Plays the AudioCue found on the given object.
        SystemAudio.Play(cue.GetComponent<AudioCue>());
    }
}
