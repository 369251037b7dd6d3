/*
 * Runs one side of the battle on an ObjectGrid, creating crew, cannons and cannonball pickups
 * through SpawnObject. SpawnObject places each object on a grid tile and files it into the
 * matching list by component. Each frame, Update hands control to UpdateAI or UpdatePlayer unless
 * the ship is destroyed or still arriving. The player path goes from selecting a crew member, to
 * sending it to a tile, to aiming a cannon once LoadCannon switches it into aiming mode. The AI
 * path periodically sends an idle crew member to a pickup or a cannon. Setup must set m_enemy
 * before cannons spawn, because SpawnObject copies it into each cannon.
 */
using System.Collections.Generic;
using PowerTools;
using UnityEngine;

public class Ship : MonoBehaviour
{
    /// <summary>
    /// Prefabs passed to SpawnObject; each must carry a TileAgent, which SpawnObject gives this
    /// grid and moves onto a tile.
    /// </summary>
    [SerializeField] private GameObject m_crewPrefab = null;
    [SerializeField] private GameObject m_cannonPrefab = null;
    [SerializeField] private GameObject m_cannonBallSpawnPrefab = null;

    [SerializeField] private GameObject m_tileCursor = null;
    [SerializeField] private Shake m_shake = null;
    [SerializeField] private AudioCue m_babyBoom = null;
    [SerializeField] private AudioCue m_babyGibberish = null;
    [SerializeField] private AudioCue m_playerHit = null;

    [SerializeField] private GameObject m_fade = null;

    /// <summary>
    /// Filled in Awake from this GameObject's ObjectGrid; UpdatePlayer compares a hovered tile's
    /// grid against this and m_enemy.m_grid to tell own tiles from enemy tiles.
    /// </summary>
    public ObjectGrid m_grid;
    public Ship m_enemy;

    /// <summary>
    /// m_arriving and m_destroyed each stop Update from running input or AI. OnArrive clears
    /// m_arriving, Destroy sets m_destroyed and Reset clears it.
    /// </summary>
    public bool m_arriving;
    public bool m_destroyed;
    public bool m_ai;
    public float m_difficultyRamp;

    /// <summary>
    /// Holds the sound started by OnHit so StopCaptainAudio can stop it.
    /// </summary>
    private AudioSource m_captainAudio;

    /// <summary>
    /// Non-null while the player aims a cannon: set in LoadCannon and cleared when UpdatePlayer
    /// fires. LoadCannon drops any crew selection, so aiming and m_aimingCrew do not run together.
    /// </summary>
    private Cannon m_aimingCannon;
    private Cannon.HitShape m_aimingHitShape;
    private CrewMember m_aimingCrew;

    private List<CrewMember> m_crew = new List<CrewMember>();
    private List<Cannon> m_cannons = new List<Cannon>();
    private List<CannonBallPickup> m_cannonBallPickups = new List<CannonBallPickup>();
    private List<ShipTile> m_shipTiles = new List<ShipTile>();

    /// <summary>
    /// Seconds until the AI's next decision, restored to 0.75 by Reset. Every new delay is
    /// multiplied by m_decisionTimerScale, so higher difficulty shortens AI pauses.
    /// </summary>
    private float m_decisionTimer = 0.75f;
    private float m_decisionTimerScale = 1.0f;

    /// <summary>
    /// Wires the opponent and AI flag, then spawns one crew member at column 0, one cannon on row 2
    /// and two pickups. A ship left of the world origin puts its cannon at column 3; one on the
    /// right puts it at column 1.
    /// </summary>
    public void Setup(Ship enemy, bool ai)
    {
        m_enemy = enemy;
        m_ai = ai;

        SpawnCrew(1);

        GameObject cannon = null;

        if (transform.position.x < 0)
        {
            cannon = SpawnObject(m_cannonPrefab, 3, 2);
        }
        else
        {
            cannon = SpawnObject(m_cannonPrefab, 1, 2);
        }

        // The cannon is raised one world unit after SpawnObject has placed it on its tile.
        cannon.transform.position += Vector3.up;

        SpawnRandomCannonballPickup();
        SpawnRandomCannonballPickup();
    }

    public void SetAIDifficultyLevel(int level)
    {////游戏难度随敌舰数量难度增加
        // The level maps from 1..6 onto 0..1 with clamping, then to a reduction of up to 0.4. For
        // example, level 3 gives t = 0.4, r = 0.16 and a scale of 0.84, so a 5–6 s carry decision
        // becomes 4.2–5.04 s. Levels at or below 1 keep 1.0, and levels of 6 and above bottom out
        // at 0.6.
        float t = Mathf.InverseLerp(1, 6, level);
        float r = Mathf.Lerp(0, 0.4f, t);

        m_decisionTimerScale = 1.0f - r;

        Debug.Log("Difficulty "+level+", decision time is "+m_decisionTimerScale);
        // Stored under "numLv" so ShipBattle can rebuild the same level when "CC" is set.
        PlayerPrefs.SetInt("numLv", level);
        // Existing crew is destroyed and replaced: a level of 1 or more gives two crew members,
        // and level 0 or below gives one.
        ClearCrew();
        if (level >= 1)
        {
            SpawnCrew(2);
        }
        else
        {
            SpawnCrew(1);
        }
    }

    /// <summary>
    /// Drops the crew selection first so no destroyed member stays selected, then destroys every
    /// crew GameObject and empties the list.
    /// </summary>
    public void ClearCrew()
    {

        m_aimingCrew = null;
        m_crew.ForEach(x => Destroy(x.gameObject));
        m_crew.Clear();
    }

    /// <summary>
    /// The i-th new member goes to column 0, row i, so a repeated call starts again at row 0 rather
    /// than after the existing crew.
    /// </summary>
    public void SpawnCrew(int count)
    {

        for (int i = 0; i < count; i++)
        {

            if (transform.position.x < 0)
            {
                SpawnObject(m_crewPrefab.gameObject, 0, i);
            }
            else
            {
                SpawnObject(m_crewPrefab, 0, i);
            }
        }
    }

    public void StopCaptainAudio()
    {
        Singleton<AudioManager>.Get.Stop(m_captainAudio);
        m_captainAudio = null;
    }

    /// <summary>
    /// Shakes the ship. On the player's ship only, about one hit in five (Random.value above 0.8)
    /// also plays m_playerHit and keeps its handle for StopCaptainAudio.
    /// </summary>
    public void OnHit()
    {
        m_shake.Play(Vector3.one * 1.5f, 1.0f);

        if (!m_ai) {
            if(Random.value > 0.8f) {
                m_captainAudio = Singleton<AudioManager>.Get.Play(m_playerHit);
            }
        }
    }

    /// <summary>
    /// Clearing m_arriving is what lets Update start running this ship's input or AI.
    /// </summary>
    public void OnArrive()
    {
        m_shake.Play(Vector3.one * 0.75f, 2.0f);
        m_arriving = false;
    }

    /// <summary>
    /// Kills every crew member, but they stay in m_crew; m_destroyed then stops Update. Calls such
    /// as Destroy(pickup.gameObject) in this class still reach Object.Destroy, because this
    /// overload takes no arguments.
    /// </summary>
    public void Destroy()
    {

        foreach (var crew in m_crew)
        {
            crew.Kill();
        }
        m_destroyed = true;

        m_tileCursor.gameObject.SetActive(false);
    }

    /// <summary>
    /// Receives a loaded cannon. An AI ship fires it at random at once. The player's ship cancels
    /// any pending crew move and switches UpdatePlayer into aiming mode with a randomly chosen hit
    /// shape.
    /// </summary>
    public void LoadCannon(Cannon cannon)
    {
        if (m_ai)
        {
            cannon.FireRandom();
        }
        else
        {
            if (m_aimingCrew)
            {
                m_aimingCrew.m_tileAgent.PreviewMove(null);
                m_aimingCrew = null;
            }

            m_tileCursor.gameObject.SetActive(false);

            m_fade.gameObject.SetActive(true);
            m_aimingCannon = cannon;
            m_aimingHitShape = Util.GetRandomEnumValue<Cannon.HitShape>();

            m_aimingCannon.ReadyFire();

            ShipBattle.Get.SetCursorAnimation(ShipBattle.Get.m_cursorAnimAim);

        }
    }

    /// <summary>
    /// Tops the pickup count back up to two when a removal leaves fewer, spawning the new one on a
    /// random empty tile.
    /// </summary>
    public void ConsumeCannonballPickup(CannonBallPickup pickup)
    {
        m_cannonBallPickups.Remove(pickup);
        Destroy(pickup.gameObject);

        if (m_cannonBallPickups.Count < 2)
        {
            SpawnRandomCannonballPickup();
        }
    }

    /// <summary>
    /// Returns the damaged fraction of the ship's tiles, e.g. 6 damaged of 24 gives 0.25. With no
    /// tiles the float division is 0/0, which yields NaN.
    /// </summary>
    public float GetDamagedPercentage()
    {
        int c = 0;

        foreach (var tile in m_shipTiles)
        {
            if (tile.m_damaged)
            {
                c += 1;
            }
        }

        return (float)c / (float)m_shipTiles.Count;
    }

    /// <summary>
    /// Readies the ship for another round: clears m_destroyed, restores the AI timer, repairs every
    /// tile and replaces all pickups with two new ones. Crew and cannons are left as they are, so
    /// callers handle crew separately.
    /// </summary>
    public void Reset()
    {
        m_destroyed = false;
        m_decisionTimer = 0.75f;

        foreach (var tile in m_shipTiles)
        {
            tile.OnRepair();
        }

        m_cannonBallPickups.ForEach(x => Destroy(x.gameObject));
        m_cannonBallPickups.Clear();

        SpawnRandomCannonballPickup();
        SpawnRandomCannonballPickup();
    }

    private void SpawnRandomCannonballPickup()
    {
        // Only tiles whose m_contains list is empty are candidates, so a new pickup is not placed
        // on an occupied tile.
        var emptyTiles = m_grid.m_tiles.FindAll(x => x.m_contains.Count == 0);
        var tile = Util.GetRandomListValue(emptyTiles);
        var pickup = SpawnObject(m_cannonBallSpawnPrefab, tile.m_x, tile.m_y);
        pickup.transform.position += Vector3.up;

    }

    /// <summary>
    /// Sets up the grid before anything spawns on it. Each tile gets a ShipTile sprite index that
    /// alternates 0, 1, 0, 1 in tile list order.
    /// </summary>
    private void Awake()
    {
        m_grid = GetComponent<ObjectGrid>();
        m_grid.Setup();

        for (int i = 0; i < m_grid.m_tiles.Count; ++i)
        {
            var shipTile = m_grid.m_tiles[i].GetComponent<ShipTile>();
            m_shipTiles.Add(shipTile);

            shipTile.SetSpriteIdx(i % 2);
        }

        // The tile cursor stays hidden until UpdatePlayer's raycast finds a tile on this ship.
        m_tileCursor.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (m_destroyed)
        {
            return;
        }

        if (m_arriving)
        {
            return;
        }

        if (m_ai)
        {
            UpdateAI();
        }
        else
        {
            UpdatePlayer();
        }
    }

    /// <summary>
    /// Each time the countdown expires, the first idle crew member in a shuffled order gets one
    /// job, and the loop stops there. If every crew member is still pathing, the timer stays
    /// negative and the check repeats next frame.
    /// </summary>
    private void UpdateAI()
    {
        m_decisionTimer -= Time.deltaTime;

        if (m_decisionTimer < 0)
        {
            // Destinations of crew already walking are gathered so a second member is not sent to
            // the same pickup.
            List<ObjectTile> targetedTiles = new List<ObjectTile>();

            foreach (var crew in m_crew)
            {
                if (crew.m_tileAgent.IsPathing())
                {
                    targetedTiles.Add(crew.m_tileAgent.GetPath().GetLast());
                }
            }

            var temp = new List<CrewMember>(m_crew);
            temp.Shuffle();

            foreach (var crew in temp)
            {
                if (!crew.m_tileAgent.IsPathing())
                {

                    // A member carrying a cannonball heads for a random cannon's tile, and the
                    // next decision waits 5–6 s times the difficulty scale. Otherwise it heads for
                    // a pickup and the wait is 3–4 s.
                    if (crew.m_carryingCannonball)
                    {
                        var cannon = Util.GetRandomListValue(m_cannons);
                        var tile = cannon.GetComponent<TileAgent>();
                        crew.SetTargetTile(tile.m_current);

                        m_decisionTimer = Random.Range(5.0f, 6.0f);
                        m_decisionTimer *= m_decisionTimerScale;
                    }
                    else
                    {
                        // Works on a copy so excluding already-targeted pickups leaves
                        // m_cannonBallPickups intact.
                        var pickupCopy = new List<CannonBallPickup>(m_cannonBallPickups);
                        pickupCopy.RemoveAll(x => targetedTiles.Contains(x.m_tileAgent.m_current));

                        var pickup = Util.GetRandomListValue(pickupCopy);

                        var tile = pickup.GetComponent<TileAgent>();
                        crew.SetTargetTile(tile.m_current);

                        m_decisionTimer = Random.Range(3.0f, 4.0f);
                        m_decisionTimer *= m_decisionTimerScale;
                    }

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Raycasts from the mouse each frame. While aiming, only enemy tiles are valid: hovering sets
    /// the target and a left click fires. Otherwise only this ship's own tiles respond, for crew
    /// selection, moves and the tile cursor.
    /// </summary>
    private void UpdatePlayer()
    {
        if (m_aimingCannon)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            RaycastHit2D hit;
            if (hit = Physics2D.Raycast(ray.origin, ray.direction))
            {
                if (hit.collider.GetComponent<ObjectTile>())
                {
                    var tile = hit.collider.GetComponent<ObjectTile>();

                    if (tile.m_grid == m_enemy.m_grid)
                    {
                        m_aimingCannon.SetTarget(tile, m_aimingHitShape);
                        if (Input.GetMouseButtonDown(0))
                        {
                       
                            
                            // About 60% of shots (Random.value above 0.4) play m_babyBoom. After
                            // firing, aiming mode ends and the fade and cursor return to normal.
                            if (Random.value > 0.4f)
                            {
                                Singleton<AudioManager>.Get.Play(m_babyBoom);
                            }
                            m_aimingCannon.Fire();
                            m_aimingCannon = null;
                            m_fade.gameObject.SetActive(false);
                            ShipBattle.Get.SetCursorAnimation(ShipBattle.Get.m_cursorAnimNormal);
                        }
                    }
                    else
                    {
                        // A tile on any other grid, such as this ship's own, is shown as an
                        // invalid target.
                        m_aimingCannon.ShowInvalidTarget(tile);
                    }
                }
                else
                {
                    // A hit on something other than a tile hides the target, while a raycast that
                    // hits nothing changes nothing.
                    m_aimingCannon.HideTarget();
                }
            }
        }
        else
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);


            RaycastHit2D hit;
            if (hit = Physics2D.Raycast(ray.origin, ray.direction))
            {
                if (hit.collider.GetComponent<ObjectTile>())
                {
                    var tile = hit.collider.GetComponent<ObjectTile>();

                    if (tile.m_grid == m_grid)
                    {
                        
                        // A left click selects a crew member standing on the tile. With a member
                        // already selected, it sends that member to the tile instead and clears
                        // the selection; about 30% of those orders also play m_babyGibberish.
                        if (Input.GetMouseButtonDown(0))
                        {
                            if (m_aimingCrew == null)
                            {
                                var crew = tile.m_contains.Find(x => x.GetComponent<CrewMember>());
                                if (crew)
                                {
                                    m_aimingCrew = crew.GetComponent<CrewMember>();
                                    PowerTools.SystemAudio.Play("CueBaby");
                                    if (m_aimingCrew != null)
                                    {
                                        m_aimingCrew.OnSelected();
                                    }
                                }
                            }
                            else
                            {
                                if (Random.value > 0.7f)
                                {
                                  
                                    Singleton<AudioManager>.Get.Play(m_babyGibberish);
                                }
                                 PowerTools.SystemAudio.Play("CueBaby");
                                m_aimingCrew.SetTargetTile(tile);
                                m_aimingCrew = null;
                            }
                            
                        }
                        // A right click cancels the selection and clears its path preview. A
                        // member still selected previews a path to the hovered tile, including on
                        // the frame it was selected.
                        if (m_aimingCrew && Input.GetMouseButtonDown(1))
                        {
                            m_aimingCrew.m_tileAgent.PreviewMove(null);
                            m_aimingCrew = null;
                        }

                        if (m_aimingCrew)
                        {
                            m_aimingCrew.m_tileAgent.PreviewMove(tile);

                        }

                        m_tileCursor.gameObject.SetActive(true);
                        m_tileCursor.transform.position = tile.transform.position;

                    }
                }
            }
            else
            {
                // The cursor is hidden only when the ray hits nothing; hovering an enemy tile or
                // another collider leaves it where it was.
                m_tileCursor.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Instantiates prefab under the ship, points its TileAgent at this grid and moves it to tile
    /// (x, y). It then registers the object by component: CrewMember and Cannon get back-references
    /// and join m_crew or m_cannons, and CannonBallPickup joins m_cannonBallPickups. An object with
    /// none of these is placed but not tracked.
    /// </summary>
    private GameObject SpawnObject(GameObject prefab, int x, int y)
    {
        var obj = Instantiate(prefab, transform);
        var tile = m_grid.GetTile(x, y);

        obj.GetComponent<TileAgent>().m_grid = m_grid;
        obj.GetComponent<TileAgent>().Move(tile);

        CrewMember crew = null;
        if (crew = obj.GetComponent<CrewMember>())
        {
            crew.m_ship = this;
            m_crew.Add(crew);
        }

        Cannon cannon = null;
        if (cannon = obj.GetComponent<Cannon>())
        {
            cannon.m_ship = this;
            cannon.m_enemy = m_enemy;
            m_cannons.Add(cannon);
        }

        CannonBallPickup pickup = null;
        if (pickup = obj.GetComponent<CannonBallPickup>())
        {
            m_cannonBallPickups.Add(pickup);
        }

        return obj;
    }
}
