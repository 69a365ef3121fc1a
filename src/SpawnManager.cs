/*
 * Pools instantiated copies of Resources prefabs under sort strings, so objects can be hidden and
 * reused instead of instantiated again. Each sort is a SpawnPool component added to this
 * GameObject and listed in m_SpawnPools. Its SpawnInfo entries hold the instance, its file name,
 * its directory with a trailing slash, and an in-use flag. Create pre-builds hidden copies, Spawn
 * hands out a free copy or instantiates one, DeSpawn takes a copy back, and Destroy removes
 * entries and objects. Every lookup matches the sort by ordinal string equality and takes the
 * first pool found, while VirtualAddPool and VirtualLoadPool keep a separate name-to-Transform
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스폰 매니저.
/// 
/// Spawn 하면 SpawnPool 스크립트 형식에 맞게 저장 하게됨.
/// DeSpawn 하게되면 해당 오브젝트는 SpawnPool에 비활성화된 채로 보관됨.
/// (객체 Instantiate는 비교적 코스트가 많이 드는 작업이므로 비활성화 시킨뒤 다시 쓰는 용도)
/// Destroy를 하면 오브젝트는 Destroy됨.
/// </summary>
public class SpawnManager : SingletonMonoBehaviour<SpawnManager>
{
	/// <summary>
	/// A name and Transform pair that VirtualAddPool stores and VirtualLoadPool takes back; it is
	/// not tied to any SpawnPool.
	/// </summary>
	public class VirtualPool
	{
		public string m_PoolName;
		public Transform m_Transform;
	};

	/// <summary>
	/// Every pool lookup searches this registry, so a pool missing from it is invisible to Create,
	/// Spawn, IsSapwn, DeSpawn and Destroy even while its component stays on the GameObject.
	/// </summary>
	private List<SpawnPool> m_SpawnPools = new List<SpawnPool>();
	/// <summary>
	/// Names may repeat here, and VirtualLoadPool takes the earliest matching entry.
	/// </summary>
	private List<VirtualPool> m_VirtualPools = new List<VirtualPool>();

	void Start()
	{
		// Picks up SpawnPool components already on this GameObject when Start runs, so their
		// entries can be found by sort.
		SpawnPool[] spawnPools = GetComponents<SpawnPool>();

		if (spawnPools != null && spawnPools.Length > 0)
		{
			for (int i = 0; i < spawnPools.Length; i++)
			{
				m_SpawnPools.Add(spawnPools[i]);
			}
		}
	}

	public void Init()
	{
		// Tears down every SpawnPool on this GameObject: each stored instance's GameObject is
		// destroyed, then the component itself. With one argument Destroy resolves to
		// UnityEngine.Object.Destroy, not the four-parameter Destroy below, and Unity defers it
		// until after the current frame's update. m_VirtualPools is left untouched.
		SpawnPool[] spawnPools = GetComponents<SpawnPool>();

		if (spawnPools != null && spawnPools.Length > 0)
		{
			for (int i = 0; i < spawnPools.Length; i++)
			{
				if (spawnPools[i].m_SpanwInfoList != null && spawnPools[i].m_SpanwInfoList.Count > 0)
				{
					for(int j = 0; j < spawnPools[i].m_SpanwInfoList.Count; j++)
					{
						if(spawnPools[i].m_SpanwInfoList[j].m_Prefab != null)
						{
							Destroy(spawnPools[i].m_SpanwInfoList[j].m_Prefab.gameObject);
						}
					}
				}

				m_SpawnPools.Remove(spawnPools[i]);
				Destroy(spawnPools[i]);
				// The registry is replaced with an empty list, so no pool is registered after the
				// loop.
				m_SpawnPools = new List<SpawnPool>();
			}
		}
	}

	// 해당 Pool을 먼저 추가 시킴. 
	public void VirtualAddPool(string Sort, Transform Tr)
	{
		// Appends without checking the name, so the same name can be stored more than once.
		VirtualPool ViPool = new VirtualPool();
		ViPool.m_PoolName = Sort;
		ViPool.m_Transform = Tr;
		m_VirtualPools.Add(ViPool);
	} 

	public Transform VirtualLoadPool(string Sort)
	{
		// Returns the Transform of the first entry named Sort and removes that entry, so each
		// stored Transform comes back once: adding A then B under one name returns A, then B, then
		// null. Null is also returned for an empty list, for no match, or for a null stored
		// Transform, whose entry is still removed.
		if (m_VirtualPools.Count > 0)
		{
			Transform Tr = null;
			for (int i = 0; i < m_VirtualPools.Count; i++)
			{
				if (m_VirtualPools[i].m_PoolName.Equals(Sort))
				{
					if (m_VirtualPools[i].m_Transform != null)
						Tr = m_VirtualPools[i].m_Transform;
					// Removing inside the loop is fine because the break follows at once.
					m_VirtualPools.Remove(m_VirtualPools[i]);
					break;
				}
			}
			return Tr;
		}
		else
		{
			return null;
		}
	}

	public List<Transform> Create(int spawnCount, string sort, string fileName, string directory, Transform parent = null)
    {
        // Makes sure the pool for sort holds at least spawnCount copies of directory/fileName,
        // counting copies in use too, and instantiates only the shortfall as hidden children of
        // parent. For example, spawnCount 5 with 2 copies present creates 3. The returned list
        // holds only the new Transforms; it is empty when enough copies exist, or when the pool
        // exists but has no entries.
        List<Transform> spawnedObjectList = new List<Transform>();

        SpawnPool spawnPool = null;

        if (m_SpawnPools.Count > 0)
        {
            for (int i = 0; i < m_SpawnPools.Count; i++)
            {
                if (m_SpawnPools[i].m_SpawnSort.Equals(sort))
                {
                    spawnPool = m_SpawnPools[i];
                    break;
                }
            }
        }

        if (spawnPool == null)
        {
            spawnPool = gameObject.AddComponent<SpawnPool>();
            spawnPool.m_SpawnSort = sort;

            // The slash is added once, so directory "UI" with file "Coin" loads "UI/Coin" and
            // stores m_Directory "UI/". An empty directory loads just the file name and stores an
            // empty string.
            if (!directory.Equals(string.Empty))
            {
                directory += "/";
            }

            for (int i = 0; i < spawnCount; i++)
            {
                SpawnInfo spawnInfo = new SpawnInfo();
                // Resources.Load returns null for a missing path and Instantiate throws on null,
                // so an unknown path ends the call with an exception.
                spawnInfo.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;

                if (parent != null)
                {
                    // Setting Transform.parent keeps the copy's world position.
                    spawnInfo.m_Prefab.parent = parent;
                }

                spawnInfo.m_UsePrefab = false;
                spawnInfo.m_PrefabName = fileName;
                spawnInfo.m_Directory = directory;

                spawnPool.m_SpanwInfoList.Add(spawnInfo);

                // Copies start inactive, so they stay hidden until Spawn activates them.
                spawnInfo.m_Prefab.gameObject.SetActive(false);
                spawnedObjectList.Add(spawnInfo.m_Prefab);
            }

            // The pool is registered only after all its copies are built.
            m_SpawnPools.Add(spawnPool);
        }
        else
        {
            // Counts copies of this file whether in use or free, so Create tops up the total
            // rather than the free copies.
            int sameObjectCount = 0;

            List<SpawnInfo> SpawnInfoList = spawnPool.m_SpanwInfoList;

            if (SpawnInfoList != null && SpawnInfoList.Count > 0)
            {
                for (int i = 0; i < SpawnInfoList.Count; i++)
                {
                    // Existing entries store the directory with its slash, so "UI" is matched as
                    // "UI/".
                    if (SpawnInfoList[i].m_PrefabName.Equals(fileName) && SpawnInfoList[i].m_Directory.Equals(directory.Equals(string.Empty) ? directory : directory + "/"))
                    {
                        sameObjectCount++;
                    }
                }

                if (spawnCount > sameObjectCount)
                {
                    int spawnRemainder = (spawnCount - sameObjectCount);

                    if (spawnRemainder > 0)
                    {
                        // The slash is added only now, after the comparison above built its own
                        // slashed form.
                        if (!directory.Equals(string.Empty))
                        {
                            directory += "/";
                        }

                        for (int i = 0; i < spawnRemainder; i++)
                        {
                            SpawnInfo spawnInfo = new SpawnInfo();
                            spawnInfo.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;

                            if (parent != null)
                            {
                                spawnInfo.m_Prefab.parent = parent;
                            }

                            spawnInfo.m_UsePrefab = false;
                            spawnInfo.m_PrefabName = fileName;
                            spawnInfo.m_Directory = directory;

                            spawnPool.m_SpanwInfoList.Add(spawnInfo);

                            spawnInfo.m_Prefab.gameObject.SetActive(false);
                            spawnedObjectList.Add(spawnInfo.m_Prefab);
                        }
                    }
                }
            }
        }

        return spawnedObjectList;
    }

    public Transform Spawn(string sort, string fileName, string directory, Transform parent = null)
    {
        SpawnPool spawnPool = null;
        SpawnInfo spawnInfo = null;

        if (m_SpawnPools.Count > 0)
        {
            for (int i = 0; i < m_SpawnPools.Count; i++)
            {
                if (m_SpawnPools[i].m_SpawnSort.Equals(sort))
                {
                    spawnPool = m_SpawnPools[i];
                    break;
                }
            }
        }

        if (spawnPool == null)
        {
            spawnPool = gameObject.AddComponent<SpawnPool>();
            spawnPool.m_SpawnSort = sort;

            SpawnInfo TempInfo = new SpawnInfo();

            if (!directory.Equals(string.Empty))
            {
                directory += "/";
            }

            TempInfo.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;

            if (parent != null)
            {
                TempInfo.m_Prefab.parent = parent;
            }

            TempInfo.m_UsePrefab = false;
            TempInfo.m_PrefabName = fileName;
            TempInfo.m_Directory = directory;

            spawnPool.m_SpanwInfoList.Add(TempInfo);
            m_SpawnPools.Add(spawnPool);

            spawnInfo = TempInfo;
        }
        else
        {
            List<SpawnInfo> spawnInfoList = spawnPool.m_SpanwInfoList;

            if (spawnInfoList != null && spawnInfoList.Count > 0)
            {
                SpawnInfo TempInfo = null;

                for (int i = 0; i < spawnInfoList.Count; i++)
                {
                    // Matches on file name and directory, stored with its slash.
                    if (spawnInfoList[i].m_PrefabName.Equals(fileName) && spawnInfoList[i].m_Directory.Equals(directory.Equals(string.Empty) ? directory : directory + "/") && !spawnInfoList[i].m_UsePrefab)
                    {
                        TempInfo = spawnInfoList[i];
                        break;
                    }
                }

                // No free copy matches, so a new entry is added to this pool.
                if (TempInfo == null)
                {
                    TempInfo = new SpawnInfo();

                    if (!directory.Equals(string.Empty))
                    {
                        directory += "/";
                    }

                    try
                    {
                        TempInfo.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;
                    }
                    catch (System.Exception)
                    {
                    }

                    if (parent != null)
                    {
                        TempInfo.m_Prefab.parent = parent;
                    }

                    TempInfo.m_UsePrefab = false;
                    TempInfo.m_PrefabName = fileName;
                    TempInfo.m_Directory = directory;

                    spawnPool.m_SpanwInfoList.Add(TempInfo);
                    if (!m_SpawnPools.Contains(spawnPool))
                        m_SpawnPools.Add(spawnPool);

                    spawnInfo = TempInfo;
                }
                else
                {
                    if (parent != null)
                    {
                        TempInfo.m_Prefab.parent = parent;
                    }

                    spawnInfo = TempInfo;
                }
            }
            else
            {
                // Reached when the pool is registered but empty, which DeSpawn's pruning can leave
                // behind.
                SpawnInfo TempInfo = new SpawnInfo();

                if (!directory.Equals(string.Empty))
                {
                    directory += "/";
                }

                TempInfo.m_Prefab = Instantiate(Resources.Load(directory + fileName) as GameObject).transform;

                if (parent != null)
                {
                    TempInfo.m_Prefab.parent = parent;
                }

                TempInfo.m_UsePrefab = false;
                TempInfo.m_PrefabName = fileName;
                TempInfo.m_Directory = directory;

                spawnPool.m_SpanwInfoList.Add(TempInfo);
                if (!m_SpawnPools.Contains(spawnPool))
                    m_SpawnPools.Add(spawnPool);

                spawnInfo = TempInfo;
            }
        }

        if (spawnInfo != null)
        {
            // The in-use flag makes later Spawn calls skip this copy and lets IsSapwn and DeSpawn
            // find it.
            spawnInfo.m_UsePrefab = true;
            spawnInfo.m_Prefab.gameObject.SetActive(true);

            return spawnInfo.m_Prefab;
        }
        else
        {
            return spawnInfo.m_Prefab;
        }
    }

    public bool IsSapwn(string sort, Transform prefab)
    {
        // True only when the pool for sort holds this exact Transform flagged in use; false for an
        // unknown sort, a free copy, or a Transform that was never pooled.
        SpawnPool spawnPool = null;

        if (m_SpawnPools.Count > 0)
        {
            for (int i = 0; i < m_SpawnPools.Count; i++)
            {
                if (m_SpawnPools[i].m_SpawnSort.Equals(sort))
                {
                    spawnPool = m_SpawnPools[i];
                    break;
                }
            }
        }

        if (spawnPool == null)
        {
            return false;
        }

        List<SpawnInfo> SpawnInfoList = spawnPool.m_SpanwInfoList;

        if (SpawnInfoList != null && SpawnInfoList.Count > 0)
        {
            for (int i = 0; i < SpawnInfoList.Count; i++)
            {
                // The comparison is by reference, through Unity's overloaded == operator.
                if (SpawnInfoList[i].m_Prefab == prefab && SpawnInfoList[i].m_UsePrefab)
                {
                    return true;
                }
            }
        }

        return false;

    }

    public bool DeSpawn(string sort, Transform prefab, bool active = false, Transform parent = null)
    {
        // Takes back a handed-out copy: clears its in-use flag, optionally reparents it, and hides
        // it unless active is true. Returns whether prefab was found in use. With active true the
        // copy stays visible yet free, so Spawn may hand it out again.
        SpawnPool spawnPool = null;
        SpawnInfo spawnInfo = null;

        if (m_SpawnPools.Count > 0)
        {
            for (int i = 0; i < m_SpawnPools.Count; i++)
            {
                if (m_SpawnPools[i].m_SpawnSort.Equals(sort))
                {
                    spawnPool = m_SpawnPools[i];
                    break;
                }
            }
        }

        if (spawnPool != null)
        {
            List<SpawnInfo> SpawnInfoList = spawnPool.m_SpanwInfoList;

            if (SpawnInfoList != null && SpawnInfoList.Count > 0)
            {
                for (int i = 0; i < SpawnInfoList.Count; i++)
                {
                    if (SpawnInfoList[i].m_Prefab == prefab && SpawnInfoList[i].m_UsePrefab)
                    {
                        spawnInfo = SpawnInfoList[i];
                        break;
                    }
                }

                // Separately from the search, entries whose instance was destroyed elsewhere are
                // pruned, since Unity's == makes destroyed objects equal null. The i-- keeps the
                // index on the element that shifted into slot i, and the pool stays registered
                // even if this empties it.
                for(int i = 0; i < SpawnInfoList.Count; i++)
                {
                    if(SpawnInfoList[i].m_Prefab == null)
                    {
                        SpawnInfoList.Remove(SpawnInfoList[i]);
                        i--;
                    }
                }
            }
        }

        if (spawnInfo != null)
        {
            spawnInfo.m_UsePrefab = false;

            if (parent != null)
            {
                spawnInfo.m_Prefab.parent = parent;
            }

            // SetActive is only ever called with false here; with active true the object's state
            // is left as it was.
            if (!active)
            {
                spawnInfo.m_Prefab.gameObject.SetActive(active);
            }

            return true;
        }
        return false;
    }

    public void Destroy(string sort, Transform prefab, int limitCount = 0, bool thisOnly = false)
    {
        // Removes entries and their GameObjects from the pool for sort. The first pass records the
        // file name and directory of the entry holding prefab and drops entries whose instance is
        // already gone; with thisOnly it also destroys prefab itself and stops there. Otherwise
        // every copy sharing that name and directory, in use or not and including prefab, is
        // destroyed from the end of the list down to index limitCount, so the first limitCount
        // copies survive.
        SpawnPool spawnPool = null;

        // Negative counts become 1, so limitCount -3 keeps one copy while 0 keeps none.
        if (limitCount < 0) limitCount = 1;

        if (m_SpawnPools.Count > 0)
        {
            for (int i = 0; i < m_SpawnPools.Count; i++)
            {
                if (m_SpawnPools[i].m_SpawnSort.Equals(sort))
                {
                    spawnPool = m_SpawnPools[i];
                    break;
                }
            }
        }

        if (spawnPool != null)
        {
            List<SpawnInfo> SpawnInfoList = spawnPool.m_SpanwInfoList;

            if (SpawnInfoList != null && SpawnInfoList.Count > 0)
            {
                string PrefabName = string.Empty;
                string Directory = string.Empty;
                List<SpawnInfo> removeList = new List<SpawnInfo>();
                List<SpawnInfo> destroyList = new List<SpawnInfo>();

                // If several entries hold prefab, the last one's name and directory win. If none
                // does, both stay empty and the later pass matches only entries stored with an
                // empty name and directory.
                for (int i = 0; i < SpawnInfoList.Count; i++)
                {
                    if (SpawnInfoList[i].m_Prefab == prefab)
                    {
                        if (thisOnly)
                        {
                            GameObject destroyTarget = SpawnInfoList[i].m_Prefab.gameObject;
                            destroyList.Add(SpawnInfoList[i]);
                            // DestroyImmediate removes the object at once rather than after the
                            // frame's update.
                            DestroyImmediate(destroyTarget);
                        }
                        PrefabName = SpawnInfoList[i].m_PrefabName;
                        Directory = SpawnInfoList[i].m_Directory;
                    }
                    else if(SpawnInfoList[i].m_Prefab == null)
                    {
                        destroyList.Add(SpawnInfoList[i]);
                    }
                }

                if(destroyList.Count > 0)
                {
                    for(int i = 0; i < destroyList.Count; i++)
                    {
                        SpawnInfoList.Remove(destroyList[i]);
                    }
                }

                // Only the registry entry is dropped: the empty SpawnPool component stays on the
                // GameObject, and a later Spawn or Create for this sort adds a new one.
                if(spawnPool.m_SpanwInfoList.Count == 0)
                {
                    m_SpawnPools.Remove(spawnPool);
                }

                if (thisOnly)
                    return;

                for (int i = 0; i < SpawnInfoList.Count; i++)
                {
                    if (SpawnInfoList[i].m_PrefabName.Equals(PrefabName) && SpawnInfoList[i].m_Directory.Equals(Directory))
                    {
                        removeList.Add(SpawnInfoList[i]);
                    }
                }

                int SameObjectCount = removeList.Count;

                if (SameObjectCount > 0)
                {
                    // For example, five matching copies with limitCount 2 destroy indexes 4, 3 and
                    // 2 and keep 0 and 1; limitCount 0 destroys all five.
                    for (int i = SameObjectCount - 1; i > limitCount - 1; i--)
                    {
                        GameObject destroyObj = removeList[i].m_Prefab.gameObject;
                        spawnPool.m_SpanwInfoList.Remove(removeList[i]);

                        // The pool is taken out of the list once no copy remains.
                        if (spawnPool.m_SpanwInfoList.Count == 0)
                            m_SpawnPools.Remove(spawnPool);

                        DestroyImmediate(destroyObj);
                    }
                }
            }
        }
    }
}

/// <summary>
/// One pool per sort string, added by Create or Spawn to the manager's GameObject. The attribute
/// makes Unity add a SpawnManager to any object given one.
/// </summary>
[RequireComponent(typeof(SpawnManager))]
public class SpawnPool : MonoBehaviour
{
    /// <summary>
    /// The key is compared with string.Equals, which is ordinal and case-sensitive.
    /// </summary>
    public string m_SpawnSort;

    public List<SpawnInfo> m_SpanwInfoList = new List<SpawnInfo>();
}

/// <summary>
/// One pooled copy. m_Prefab is the instantiated copy, not the loaded asset, and m_Directory
/// carries a trailing slash when non-empty. m_UsePrefab is true between Spawn and DeSpawn, and
/// Serializable lets Unity show entries in the SpawnPool inspector.
/// </summary>
[System.Serializable]
public class SpawnInfo
{
    public bool m_UsePrefab;
    public string m_Directory;
    public string m_PrefabName;
    public Transform m_Prefab;
}
