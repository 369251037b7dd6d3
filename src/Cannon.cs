/*
 * Drives a cannon that marks up to five enemy grid tiles, counts down, and then hits them.
 * SetTarget stores the tiles, and Fire starts m_countdown. Update ticks the countdown and, when it
 * reaches zero, plays the fire animation, hides the markers, and calls OnHit on the enemy ship and
 * on each target tile's ShipTile, spawning an explosion on each tile. ReadyFire and the AnimFire
 * animation event handle the fuse and firing sounds, and FireRandom runs the whole sequence with a
 * random tile and shape.
 */
using System.Collections.Generic;
using UnityEngine;
using PowerTools;

public class Cannon : MonoBehaviour
{
    public SpriteAnim m_sprite;
    public float m_countdownDuration = 0.0f;
    public AnimationClip m_prepareAnimation;
    public AnimationClip m_fireAnimation;
    public GameObject m_explosionEffect;
    public Sprite m_targetSpriteNormal;
    public Sprite m_targetSpriteInvalid;
    public Ship m_ship;
    public Ship m_enemy;
    public AudioCue m_soundFuseLight;
    public AudioCue m_soundFuseLoop;
    public AudioCue m_soundFire;

    /// <summary>
    /// Awake fills this pool with five marker sprites, enough for the largest shape GetTargetTiles
    /// builds: a five-tile line or a full cross.
    /// </summary>
    List<SpriteRenderer> m_targetSpriteRenderers = new List<SpriteRenderer>();

    /// <summary>
    /// Seconds left before the shot lands; any value above zero means a shot is pending, and both
    /// FireRandom and Fire refuse to start another.
    /// </summary>
    float m_countdown = 0.0f;

    AudioSource m_audioSourceFuse;

    /// <summary>
    /// Holds the tiles the pending shot will hit and is emptied after the shot. Update reads it
    /// when the countdown ends, so SetTarget must run before then.
    /// </summary>
    List<ObjectTile> m_targetTiles;

    public void FireRandom()
    {
        if(m_countdown > 0.0f)
        {
            return;
        }

        ReadyFire();

        ObjectTile target = Util.GetRandomListValue(m_enemy.m_grid.m_tiles);
        HitShape hitShape = Util.GetRandomEnumValue<HitShape>();
        SetTarget(target, hitShape);
        Fire(m_countdownDuration);
    }

    public void ReadyFire()
    {
        m_sprite.Play(m_prepareAnimation, 1);
        SystemAudio.Play(m_soundFuseLight);

        // Stops a fuse loop left over from an earlier call before starting a new one, so loops do
        // not stack.
        if (m_audioSourceFuse != null)
        {
            SystemAudio.Stop(ref m_audioSourceFuse, 0.1f);
        }

        m_audioSourceFuse = SystemAudio.Play(m_soundFuseLoop);
    }

    /// <summary>
    /// With the default of 0.01 seconds the shot lands on the next Update at normal frame rates:
    /// 0.01 minus a 0.0167 delta drops below zero.
    /// </summary>
    public void Fire(float countDown = 0.01f)
    {
        if(m_countdown > 0.0f)
        {
            return;
        }

        m_countdown = countDown;
    }


    /// <summary>
    /// Called by an event on the fire animation.
    /// </summary>
    void AnimFire()
    {
        if (m_audioSourceFuse != null)
        {
            SystemAudio.Stop(ref m_audioSourceFuse, 0.1f);
        }

        SystemAudio.Play(m_soundFire);
    }

    public enum HitShape
    {
        LineHorizontal,
        LineVertical,
        Cross,
    }

    public void SetTarget(ObjectTile center, HitShape hitShape)
    {
        m_targetTiles = GetTargetTiles(center, hitShape);
        ShowTarget(center, hitShape);
    }

    /// <summary>
    /// Recomputes the tiles instead of reading m_targetTiles, so a preview can be shown without
    /// changing the stored shot.
    /// </summary>
    public void ShowTarget(ObjectTile center, HitShape hitShape)
    {
        m_targetSpriteRenderers.ForEach(x => x.gameObject.SetActive(false));
        var tiles = GetTargetTiles(center, hitShape);
        for(int i=0;i < tiles.Count; ++i)
        {
            m_targetSpriteRenderers[i].gameObject.SetActive(true);
            m_targetSpriteRenderers[i].transform.position = tiles[i].transform.position;
            m_targetSpriteRenderers[0].sprite = m_targetSpriteNormal;
        }
    }

    public void ShowInvalidTarget(ObjectTile center)
    {
        m_targetSpriteRenderers.ForEach(x => x.gameObject.SetActive(false));
        m_targetSpriteRenderers[0].gameObject.SetActive(true);
        m_targetSpriteRenderers[0].transform.position = center.transform.position;
        m_targetSpriteRenderers[0].sprite = m_targetSpriteInvalid;
    }

    public void HideTarget()
    {
        m_targetSpriteRenderers.ForEach(x => x.gameObject.SetActive(false));
    }

    public List<ObjectTile> GetTargetTiles(ObjectTile center, HitShape hitShape)
    {
        List<ObjectTile> tiles = new List<ObjectTile>();
        if (hitShape == HitShape.LineHorizontal)
        {
            // Takes columns 0 to 4 in the centre's row, so the line spans the same five tiles
            // whatever the centre's column.
            for (int i = 0; i < 5; ++i)
            {
                tiles.Add(center.m_grid.GetTile(i, center.m_y));
            }
        }
        else if (hitShape == HitShape.LineVertical)
        {
            for (int i = 0; i < 5; ++i)
            {
                tiles.Add(center.m_grid.GetTile(center.m_x, i));
            }
        }
        else if (hitShape == HitShape.Cross)
        {
            ObjectTile up = center.m_grid.GetTile(center.m_x, center.m_y + 1);
            ObjectTile left = center.m_grid.GetTile(center.m_x - 1, center.m_y);
            ObjectTile down = center.m_grid.GetTile(center.m_x, center.m_y - 1);
            ObjectTile right = center.m_grid.GetTile(center.m_x + 1, center.m_y);

            // The centre is always added; each neighbour is added only when the Unity object test
            // on GetTile's result passes.
            tiles.Add(center);

            if (up)
            {
                tiles.Add(up);
            }
            if (left)
            {
                tiles.Add(left);
            }
            if (down)
            {
                tiles.Add(down);
            }
            if (right)
            {
                tiles.Add(right);
            }

        }
        return tiles;
    }


    void Awake()
    {
        for(int i = 0; i < 5; ++i)
        {
            GameObject targetSprite = new GameObject("Sprite", typeof(SpriteRenderer));
            targetSprite.transform.SetParent(transform);
            var spriteRenderer = targetSprite.GetComponent<SpriteRenderer>();
            spriteRenderer.sortingLayerName = "Player";
            spriteRenderer.sprite = m_targetSpriteNormal;
            m_targetSpriteRenderers.Add(spriteRenderer);
            targetSprite.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (m_audioSourceFuse != null && SystemAudio.GetValid())
        {
            SystemAudio.Stop(ref m_audioSourceFuse, 0.1f);
        }
    }

    void Update()
    {
        // The hit branch runs once, on the frame the countdown first reaches zero or below; on
        // later frames the outer check fails.
        if(m_countdown > 0.0f)
        {
            m_countdown -= Time.deltaTime;
            if(m_countdown <= 0.0f)
            {
                m_sprite.Play(m_fireAnimation, 1);
                HideTarget();
                m_enemy.OnHit();
                for(int i=0;i< m_targetTiles.Count; ++i)
                {
                    m_targetTiles[i].GetComponent<ShipTile>().OnHit();
                    GameObject.Instantiate(m_explosionEffect, m_targetTiles[i].transform.position, Quaternion.identity);
                }
                m_targetTiles.Clear();
            }
        }
    }
}
