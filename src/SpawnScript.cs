using UnityEngine;

using System.Collections.Generic;


/// <summary>
/// Spawns one row of hooks and bombs above the screen each time every hook from the previous row
/// has scrolled into view, cycling normal rows, bundle rows and a speed-up line.
/// </summary>
public class SpawnScript : MonoBehaviour {

    public int MinSpawns = 2;
    public int MaxSpawns = 5;

    public int iPadMin = 3; // stuff for spawning

    public int iPadMax = 6;

    public int MinHooks = 2;

    public float StartHookChance = 0.5f;

    public float MinHookChance = 0.4f;

    public float HookChanceReduction = 0.1f;

    public float HookOffSet = 0.5f; // offset for hooks

    public float SpikeOffSet = 0.5f; // offset for spikes

    public float bundle_offset = 0.25f; //offset for bundle spawn

    public float m_coin_offset = 0.5f; // offset for coin

    public int m_speedup_interval = 10; // interval for speed up

    public int m_bundle_interval = 5; // interval for bundle

    public ObjectPool m_hook_pool;

    public ObjectPool[] m_special_hooks;
    public float[] m_special_hook_weights;
    private float m_weight_sum;

    public ObjectPool m_spike_pool;

    public SpikeScript m_static_bomb;

    public SpikeScript m_linear_bomb;

    public SpikeScript m_circular_bomb;

    public GameObject[] bundles;

    private List<GameObject> Spawns = new List<GameObject>();

    private float HookChance;

    public float SpecialHookChance;

    public GameObject m_speedup_line;

    public int m_speedup_counter = 0;

    Vector2 x_viewport_bounds = Vector2.zero;

    float[] m_spawn_points;
    float[] m_bundle_spawn_points;

    public float m_side_buffer;

    private int m_bombs_delayed = 0;

    public bool BombDelayed { get { return m_bombs_delayed > 0; } }

    // Use this for initialization
    void Start()
    {
        HookChance = StartHookChance;

        if(m_special_hooks.Length != m_special_hook_weights.Length) {
            throw new System.Exception("Special hooks length must match weight length.");
        }

        for(int i = 0; i < m_special_hook_weights.Length; i++) {
            m_weight_sum += m_special_hook_weights[i];
        }

        // MaxSpawns sets the lane count, so it must be at least 2, or the step size below divides
        // by zero. Bundle lanes are half that, rounded down.
        m_spawn_points = new float[MaxSpawns]; // size of spawn points
        m_bundle_spawn_points = new float[MaxSpawns/2]; // size of bundle spawn points

        x_viewport_bounds.x = m_side_buffer; // x point is the buffer
        x_viewport_bounds.y = 1 - m_side_buffer; // y point is 1 - buffer

        float step_size = x_viewport_bounds.y - x_viewport_bounds.x; // step size between viewports
        // With m_side_buffer 0.1 and MaxSpawns 5, the step is 0.8/4 = 0.2, giving lanes at 0.1,
        // 0.3, 0.5, 0.7 and 0.9.
        step_size /= (m_spawn_points.Length - 1); // divide by the size of spawns minus 1 to get step size

        for(int i = 0; i < m_spawn_points.Length; i++) { // go thru the array
            m_spawn_points[i] = x_viewport_bounds.x + (step_size * i); // spawn points equal to x viewport + step size * the I value in the array.` 
        }

        step_size = x_viewport_bounds.y - x_viewport_bounds.x; // same thing but for bundle spawns
        // Bundle lanes take only the odd slots of a finer grid, so neighbouring bundles keep a
        // free slot between them. With two lanes and buffer 0.1 the step is 0.8/4 = 0.2, giving
        // lanes at 0.3 and 0.7.
        step_size /= (m_bundle_spawn_points.Length + (m_bundle_spawn_points.Length % 2 == 0 ? 2 : 3));

        int j = 0; int count = 1; // create count
        while(j < m_bundle_spawn_points.Length) { // while j less than size
            m_bundle_spawn_points[j] = x_viewport_bounds.x + (step_size * count); // set spawn points = view x + size * count
            j++; count += 2; // increment stuff
        }
    }

    /// <summary>
    /// Keeps the larger of the current and requested delays, so a shorter request never cuts an
    /// active delay. The counter drops by one each row spawned.
    /// </summary>
    public void delayBombs(int count = 1)
    {
        if(count > m_bombs_delayed) {
            m_bombs_delayed = count;
        }
    }

	// Update is called once per frame
	void Update ()
    {

        // Outside PLAYING, the row and the counters are reset, so a new run starts from the
        // starting hook chance and a fresh speed-up cycle.
        if(GameManager.Instance.m_state != GameState.PLAYING) {
            HookChance = StartHookChance; // chance for spawn = start chance

			if (Spawns.Count == 0) {return;} // if nothing else in spawns, just return

            foreach(GameObject go in Spawns) { // for each object in spawns
                if(go != null) {
                    go.SetActive(false); // remove objects
                }
            }

            Spawns.Clear(); // clear the spawns

            m_speedup_counter = 0;

			return;
		}

		// if there are spawns
		bool allowed_to_spawn = true; // spawn object

		// Only hooks gate the next row; a hook still above the top edge (viewport y above 1) holds
		// off spawning.
		foreach ( GameObject spawned in Spawns ) { // for each object in spawns thta is not null and is a hook
			if(spawned == null 
                || spawned.tag != ("Hook")) {continue;}

            // mean spawn object is not allowed to spawn if it is outside the view port
			if (Camera.main.WorldToViewportPoint(spawned.transform.position).y > 1f){
				allowed_to_spawn = false;
			}
		}

		if (!allowed_to_spawn) {return;} // if not allowed to spawn return

        // The list only tracks the current row; earlier objects stay active and remove themselves
        // once off screen.
        Spawns.Clear();

        GameManager.Instance.m_player.increaseSpeed();

        // With the defaults, rows run normal, with a bundle row at count 5 and a speed-up line
        // once the count reaches 10, after which the count resets to 0.
        if(m_speedup_counter >= m_speedup_interval) { // if speedup interval hit
            spawnSpeedUp(); // spawn speedup
            m_speedup_counter = 0; // reset it
        }else if(m_speedup_counter == m_bundle_interval){ // else if speedup interval == bundle interval
            spawnBundles(); // spawn bundle
            m_speedup_counter++; // increment it.
        }else{ // or if not above
            spawnNormal(); // spawn normal
            m_speedup_counter++; // increment it
        }

        // for debugging
        foreach(GameObject spawn in Spawns) {
            if(spawn == null || (!spawn.activeSelf && spawn.tag == "Hook")) {
                Debug.Break();
            }
        }

        if (m_bombs_delayed > 0) {
            m_bombs_delayed--;
        }

    }

    private bool isHookSpawn()
    {
        // Hook chance starts at StartHookChance and drops by HookChanceReduction per normal row,
        // down to MinHookChance, so extra slots turn into bombs more often as play goes on.
        return Random.Range(0f, 1f) <= HookChance; // if current hook chance is greater than random value return true
    }

    private bool isNormalHookSpawn()
    {
        return Random.Range(0f, 1f) > SpecialHookChance;
    }

	void spawnNormal ()
    {
        List<float> spawn_points = new List<float>(m_spawn_points); // create a new list
        // Each getSpawnPoint call removes its lane, so MinHooks plus the bomb count must not
        // exceed MaxSpawns.
        for(int i = 0; i < MinHooks; i++) { // loops for amount of min hooks
            addSpawnObject(getHookPool(true).getObject(), getSpawnPoint(spawn_points), HookOffSet); // spawn hook
        }

        List<GameObject> bombs = new List<GameObject>(); //list of spikes
		// The upper bound is exclusive, so with 2 and 5 this yields 0 to 3 extra slots, filling at
		// most all 5 lanes once the 2 hooks are placed.
		int how_many_bombs = Random.Range(0, MaxSpawns + 1 - MinSpawns); // how many input bombs = random between 0 and maxspawn + 1 - min spawns

		for (int i = 0; i < how_many_bombs; i++) { // loop from 0 up to how many it number of bombs

            if (isHookSpawn() || BombDelayed) { // if hook chance is not left over or bombs are being delayed
                addSpawnObject(getHookPool(true).getObject(), getSpawnPoint(spawn_points), HookOffSet); // spawn a object in the normal list of spawn points at the current hook offset
            }else{ // otherwise
				bombs.Add(addSpawnObject (getRandomBomb (), getSpawnPoint(spawn_points), SpikeOffSet)); // add a new spawn object of a random bomb
			}
		}

        // for debugging
        HashSet<GameObject> HSet = new HashSet<GameObject>(Spawns); // create a hashset of spawns
        // This check assumes exactly two guaranteed hooks, matching the default MinHooks.
        if(2 + how_many_bombs != HSet.Count) { // if the min hooks + how many bombs does not equal size of spawns
            Debug.Break(); // breakpoint
        }

        // Runs after all slots are placed, so each static bomb is tested against every hook in the
        // row.
        removeConflictingSpikes(bombs); // remove conflicting spikes

        // decide if Hook Chance is reduced
        if(HookChance > MinHookChance)
        {
            HookChance -= HookChanceReduction; // decrease it by hook reduction
            if(HookChance < MinHookChance) { // if hook chance less than min hook chance
                HookChance = MinHookChance; // just set it to min to prevent too much
            }
        }

	}

    protected ObjectPool getHookPool(bool special_allowed)
    {
        // if special not allowed or is a regular hook
        if(!special_allowed || isNormalHookSpawn()) {
            return m_hook_pool; // return regular hook pool
        }

        // otherwise get the special hook
        ObjectPool return_value = null;

        // Weighted pick: with weights 1, 3 and a roll of 2.5, the first entry is skipped (2.5 − 1
        // = 1.5) and the second is chosen.
        float rand_weight = Random.value * m_weight_sum;
        for(int i = 0; i < m_special_hooks.Length; i++) {
            if(rand_weight <= m_special_hook_weights[i]) {
                return_value = m_special_hooks[i];
                break;
            }
            rand_weight -= m_special_hook_weights[i];
        }

        // Guards against floating-point overshoot at the top of the weight range, and against
        // weights that are all zero.
        if(return_value == null) { // if null something jenky so just use regular hook
            return_value = m_hook_pool;
        }

        return return_value; // return spawn hook
    }

    void spawnBundles() {

        // With MinSpawns 2 and MaxSpawns 5 the upper bound is (int)4.0 = 4, so there are 2 or 3
        // bundles, and the row stops early once every bundle lane is taken.
        int how_many_bundles = Random.Range(MinSpawns, (int)((MaxSpawns + 1) * (2f/3f))); // get amount of bundles

        List<float> spawn_points = new List<float>(m_bundle_spawn_points); // set the list with spawn points

        for(int i = 0; i < how_many_bundles && spawn_points.Count > 0; i++) {
            spawnBundle(bundles[Random.Range(0,bundles.Length)], offsetPosition(getSpawnPoint(spawn_points),bundle_offset)); // pick a bundle and offset it
        }

    }

    void spawnSpeedUp() {
        // Viewport y 1.4 puts the line above the top edge, matching the height used for normal
        // rows.
        spawnBundle(m_speedup_line, Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.4f,-Camera.main.transform.position.z))); // for the speedup
    }

    void spawnBundle(GameObject bundle, Vector3 pos) {
        GameObject bundle_spawn = null; // bundle spawn

        foreach(Transform child in bundle.transform) { // for each object in the bundle

            bundle_spawn = null; // set bundle spawn to null

            if(child.tag == ("Hook")) { // if the child is a hook

                bundle_spawn = m_hook_pool.getObject();// set bundle_spawn to a hook object
            }else if(child.tag== ("Spikes") && !BombDelayed) { // else if child is a spike

                bundle_spawn = m_spike_pool.getObject(); // set bundle spawn to a spike
                bundle_spawn.GetComponent<SpikeScript>().buildFromAnother(child.GetComponent<SpikeScript>()); // build the bundle spawn from another child
            }

            if(bundle_spawn != null) { 

                // Uses the child's local offset without the prefab's scale or rotation, so bundle
                // prefabs should keep their root unscaled and unrotated.
                bundle_spawn.transform.position = child.localPosition + pos; // set position of bundle_spawn to parent child position
                bundle_spawn.transform.rotation = Quaternion.identity; // set the rotation to the default rotation
                bundle_spawn.SetActive(true); // set the bundle spawn to active

                Spawns.Add(bundle_spawn); // add bundle_spawn in spawns
            }
        }
    }

    GameObject addSpawnObject(GameObject spawn, Vector3 pos, float offset)
    {
        offsetPosition(spawn, pos, offset); // offset pos by offset
        spawn.transform.rotation = Quaternion.identity; // normal rotation
        spawn.SetActive(true); // active
        Spawns.Add(spawn); // add spawn
        return spawn;
    }

    Vector3 getSpawnPoint(List<float> spawn_points)
    {
        int spawn_index = Random.Range(0, spawn_points.Count); // spawn index

        Vector3 vec = Camera.main.ViewportToWorldPoint(new Vector3(spawn_points[spawn_index], 1.4f, -Camera.main.transform.position.z)); // vector is camera main to vierport to world point

        spawn_points.RemoveAt(spawn_index); // remove spawn points at spawn index

        return vec;
    }

    /// <summary>
    /// The random nudge may push an object past the side buffers; it is clamped back inside the
    /// lane range in viewport space.
    /// </summary>
    void offsetPosition(GameObject spawned, Vector3 pos, float offset)
    {

        pos = offsetPosition(pos, offset * Random.value); // set pos to off posistion with random off * off

        Vector3 temp = Camera.main.WorldToViewportPoint(pos); // temp is camera main world to viewport point

        if(temp.x < x_viewport_bounds.x) { // if x less than view port bounds.x

            temp.x = x_viewport_bounds.x; // set x coord to the bounds

            pos = Camera.main.ViewportToWorldPoint(temp); // set pos to viewport to world point
        }else if(temp.x > x_viewport_bounds.y) { // else if x greater than viewport.y

            temp.x = x_viewport_bounds.y; // set x = top bound

            pos = Camera.main.ViewportToWorldPoint(temp); // set viewport to world point.
        }

        spawned.transform.position = pos; // set spawned transform to new pos

    }

    Vector3 offsetPosition(Vector3 position, float offset) { // offset for position
        return position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized * offset; //normalized - chanes length of vectory5 to a size of 1 while retaining the direction, as for offset
    }

	GameObject getRandomBomb(){ // get random bomb
		GameObject return_value = m_spike_pool.getObject (); // spike pool object
		float rand = Random.value; // random value
		// Roughly 50% static, 35% linear and 15% circular bombs.
		if (rand < 0.5f) { // if spike is 0 (0 = static)
			return_value.GetComponent<SpikeScript>().buildFromAnother(m_static_bomb); // build from the static bomb
		} else if (rand < 0.85f) {
			return_value.GetComponent<SpikeScript>().buildFromAnother(m_linear_bomb); // otherwise build from linear bomb
		} else {
			return_value.GetComponent<SpikeScript>().buildFromAnother(m_circular_bomb); // for circular
		}

		return return_value; // return

	}

    /// <summary>
    /// Only static bombs overlapping a hook's "Particle" collider are removed; moving bombs may
    /// cross a hook.
    /// </summary>
    void removeConflictingSpikes(List<GameObject> spikes)
    {
        bool[] conflicts = new bool[spikes.Count]; // list of spikes
        for(int i = 0; i < spikes.Count; i++) { // for each spike in spikes
            foreach(GameObject spawn in Spawns) {
                conflicts[i] |= isConflicting(spikes[i], spawn); // if there is a conflict in spikes
            }
        }

        for(int i = 0; i < conflicts.Length; i++) {
            if(conflicts[i]) { // if there causes a conflict
                Spawns.Remove(spikes[i]); // remove the spike from spawn
                spikes[i].SetActive(false); // and deactivate it
            }
        }
    }

    bool isConflicting(GameObject spike, GameObject other)
    {
        return other.tag == ("Hook") // if the other object is a hook 
            && spike.GetComponent<SpikeScript>().m_move_type == SpikeScript.MovementType.STATIC // and the spike is static
            && other.transform.Find("Particle").GetComponent<Collider2D>().bounds.Intersects((spike.GetComponent<Collider2D>().bounds)); // and the colliders interset, true for conflicts
    }
}
