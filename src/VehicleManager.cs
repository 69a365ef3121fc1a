/*
 * Spawns and tracks the city's moving vehicles: regular ones from the PR level table and ardor
 * ones from the ardor vehicle table. Awake registers the manager with GameManager, reads lane
 * counts from the user's city level and calls Init. Init builds one spawn cooldown per PR level
 * row and per ardor entry, plus one occupancy flag per lane point. While m_isSpawn is set, Update
 * counts the cooldowns down and calls SpawnVehicle or SpawnArdorVehicle, which pick a lane and
 * direction, spawn a prefab through SpawnManager and record its controller. SetMovePointNumber,
 * CameraMoveEvent and GetTapGold then work over the two controller lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleManager : MonoBehaviour
{
	private Transform m_Tr;

	public bool m_isSpawn = false;

	public List<Transform> m_RightMovePoint = new List<Transform>();
	public List<Transform> m_LeftMovePoint = new List<Transform>();

	public List<Transform> m_CarLanePointList = new List<Transform>();
	public List<Transform> m_TrainLanePointList = new List<Transform>();
	public List<Transform> m_ShipLanePointList = new List<Transform>();
	public List<Transform> m_HelicopterLanePointList = new List<Transform>();
	public List<Transform> m_LightPlaneLanePointList = new List<Transform>();
	public List<Transform> m_planeLanePointList = new List<Transform>();

	/// <summary>
	/// Seconds left before each PR level row may spawn, indexed like m_tbPRLevelList; a value below
	/// -1 pauses counting until ResetVehicle refills it.
	/// </summary>
	private List<float> m_CurrentVehicleSpawnCoolTime = new List<float>();

	private List<TBPRLevel> m_tbPRLevelList = new List<TBPRLevel>();

	// 차량 리스트
	public List<VehicleController> m_VehicleList = new List<VehicleController>();

	/// <summary>
	/// Usable lane counts per vehicle kind, taken from the city level table; a count of 0 stops
	/// that kind from spawning.
	/// </summary>
	public int m_CarLaneNumber = 0;
	public int m_TrainLaneNumber = 0;
	public int m_ShipLaneNumber = 0;
	public int m_HelicopterLaneNumber = 0;
	public int m_LightPlaneLaneNumber = 0;
	public int m_PlaneLaneNumber = 0;

	/// <summary>
	/// Zero-based index into m_LeftMovePoint and m_RightMovePoint that chooses the pair of points
	/// vehicles run between.
	/// </summary>
	public int m_VehicleMovePoint = 0;

	/// <summary>
	/// Occupancy flags, one per lane point after Init. An entry becomes true when a fixed-lane
	/// vehicle is placed on that lane, and only trains spawn as fixed-lane here.
	/// </summary>
	public List<bool> m_TrainLineOn = new List<bool>();
	public List<bool> m_ShipLineOn = new List<bool>();
	public List<bool> m_HelicopterLineOn = new List<bool>();
	public List<bool> m_LightPlaneLineOn = new List<bool>();
	public List<bool> m_PlaneLineOn = new List<bool>();

	/// <summary>
	/// Lane counts are set here from the user's current city level; RefreshLanePoint can change
	/// them later without rerunning Init.
	/// </summary>
	private void Awake()
	{
		m_Tr = transform;

		SingletonMonoBehaviour<GameManager>.Instance.VehicleManager = this;

		TBCityLevel cityLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCityLevel(SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel, false);
		
		m_CarLaneNumber = cityLevel.Car;
		m_TrainLaneNumber = cityLevel.Train;
		m_ShipLaneNumber = cityLevel.Ship;
		m_HelicopterLaneNumber = cityLevel.Helicopter;
		m_LightPlaneLaneNumber = cityLevel.LightPlane;
		m_PlaneLaneNumber = cityLevel.Plane;

		Init();
	}

	/// <summary>
	/// Cooldowns are appended in table order, so index i of m_CurrentVehicleSpawnCoolTime matches
	/// row i of m_tbPRLevelList. Each starts at the row's StanBy, so a row first spawns StanBy
	/// seconds after spawning is enabled.
	/// </summary>
	public void Init()
	{
		m_tbPRLevelList = SingletonMonoBehaviour<TableManager>.Instance.GetPRLevelList();
		if (m_tbPRLevelList != null && m_tbPRLevelList.Count > 0)
		{
			for (int i = 0; i < m_tbPRLevelList.Count; i++)
			{
				m_CurrentVehicleSpawnCoolTime.Add(m_tbPRLevelList[i].StanBy);
			}
		}

		// One false flag per lane point, so the lane indices the spawners use map directly onto
		// these lists.
		if (m_TrainLanePointList != null && m_TrainLanePointList.Count > 0)
		{
			for (int i = 0; i < m_TrainLanePointList.Count; i++)
			{
				m_TrainLineOn.Add(false);
			}
		}
		if (m_ShipLanePointList != null && m_ShipLanePointList.Count > 0)
		{
			for (int i = 0; i < m_ShipLanePointList.Count; i++)
			{
				m_ShipLineOn.Add(false);
			}
		}
		if (m_HelicopterLanePointList != null && m_HelicopterLanePointList.Count > 0)
		{
			for (int i = 0; i < m_HelicopterLanePointList.Count; i++)
			{
				m_HelicopterLineOn.Add(false);
			}
		}
		if (m_LightPlaneLanePointList != null && m_LightPlaneLanePointList.Count > 0)
		{
			for (int i = 0; i < m_LightPlaneLanePointList.Count; i++)
			{
				m_LightPlaneLineOn.Add(false);
			}
		}
		if (m_planeLanePointList != null && m_planeLanePointList.Count > 0)
		{
			for (int i = 0; i < m_planeLanePointList.Count; i++)
			{
				m_PlaneLineOn.Add(false);
			}
		}

		// 초대석 탈 것
		m_tbArdorVehicleDic = SingletonMonoBehaviour<TableManager>.Instance.GetArdorVehicleDic();
		// Each ardor entry starts closed, with a cooldown set to its StanBy, keyed by its Idx;
		// UserInfo.ArdorCarList is matched against these keys.
		if (m_tbArdorVehicleDic != null && m_tbArdorVehicleDic.Count > 0)
		{
			foreach (KeyValuePair<string, TBArdorVehicle> Temp in m_tbArdorVehicleDic)
			{
				m_CurrArdorVehicleSpawnCoolTime.Add(Temp.Value.Idx, Temp.Value.StanBy);
				m_OpenArdorVehicleList.Add(Temp.Value.Idx, false);
			}
		}

		// Opens the ardor entries the user already owns, so Update starts counting them down.
		UpdateArdorCarList();
	}

	/// <summary>
	/// Remaining seconds per ardor key, using the same below -1 pause convention as
	/// m_CurrentVehicleSpawnCoolTime.
	/// </summary>
	private Dictionary<string, float> m_CurrArdorVehicleSpawnCoolTime = new Dictionary<string, float>();
	/// <summary>
	/// Whether each ardor key is open; Update counts down only the keys set to true.
	/// </summary>
	private Dictionary<string, bool> m_OpenArdorVehicleList = new Dictionary<string, bool>();

	/// <summary>
	/// Open ardor vehicles per type; SpawnVehicle uses the matching count to hold back regular
	/// fixed-lane vehicles.
	/// </summary>
	public int m_ArdorCarOpenCount = 0;
	public int m_ArdorTrainOpenCount = 0;
	public int m_ArdorShipOpenCount = 0;
	public int m_ArdorHelicopterOpenCount = 0;
	public int m_ArdorLightPlaneOpenCount = 0;
	public int m_ArdorPlaneOpenCount = 0;

	private Dictionary<string, TBArdorVehicle> m_tbArdorVehicleDic = new Dictionary<string, TBArdorVehicle>();

	public List<VehicleController> m_ArdorVehicleList = new List<VehicleController>();

	/// <summary>
	/// A key is opened only if it exists in the table and is still closed, so repeated and already
	/// open keys are skipped. The counters are zeroed first and then raised only for keys opened in
	/// this call. An empty owned list changes nothing, not even the counters.
	/// </summary>
	public void UpdateArdorCarList()
	{
		List<string> ArdorCarList = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.ArdorCarList;

		int listCount = ArdorCarList.Count;
		if (listCount > 0)
		{
			m_ArdorCarOpenCount = 0;
			m_ArdorTrainOpenCount = 0;
			m_ArdorShipOpenCount = 0;
			m_ArdorHelicopterOpenCount = 0;
			m_ArdorLightPlaneOpenCount = 0;
			m_ArdorPlaneOpenCount = 0;
			for (int i = 0; i < listCount; i++)
			{
				if (m_OpenArdorVehicleList.ContainsKey(ArdorCarList[i]) && !m_OpenArdorVehicleList[ArdorCarList[i]])
				{
					m_OpenArdorVehicleList[ArdorCarList[i]] = true;

					if (m_tbArdorVehicleDic != null && m_tbArdorVehicleDic.ContainsKey(ArdorCarList[i]))
					{
						// Type matching ignores case through ToLower; a type outside these six
						// opens the entry without counting it.
						if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "car")
						{
							m_ArdorCarOpenCount++;
						}
						else if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "ship")
						{
							m_ArdorShipOpenCount++;
						}
						else if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "train")
						{
							m_ArdorTrainOpenCount++;
						}
						else if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "helicopter")
						{
							m_ArdorHelicopterOpenCount++;
						}
						else if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "lightplane")
						{
							m_ArdorLightPlaneOpenCount++;
						}
						else if (m_tbArdorVehicleDic[ArdorCarList[i]].Type.ToLower() == "plane")
						{
							m_ArdorPlaneOpenCount++;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each cooldown drops by the frame time. When the next step would reach zero or below, it is
	/// set to -2, which is below the -1 threshold, and the spawn runs once. For example, StanBy 2
	/// with 0.5 s frames goes 1.5, 1.0, 0.5, then spawns on the fourth frame.
	/// </summary>
	private void Update()
	{
		if (m_isSpawn)
		{
			if (m_CurrentVehicleSpawnCoolTime != null && m_CurrentVehicleSpawnCoolTime.Count > 0)
			{
				int idx = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel;
				// Only the first PRLevel rows are counted down, with the cooldown list indexed
				// directly up to the user's PR level.
				for (int i = 0; i < idx; i++)
				{
					if (m_CurrentVehicleSpawnCoolTime[i] > -1f)
					{
						if (m_CurrentVehicleSpawnCoolTime[i] - Time.deltaTime > 0f)
						{
							m_CurrentVehicleSpawnCoolTime[i] -= Time.deltaTime;
						}
						else
						{
							m_CurrentVehicleSpawnCoolTime[i] = -2f;
							SpawnVehicle(i);
						}
					}
				}
			}

			// Only open ardor keys count down. Cooldowns are written to a different dictionary,
			// and SpawnArdorVehicle touches only that dictionary and m_ArdorVehicleList, so the
			// dictionary being enumerated is never modified.
			if (m_OpenArdorVehicleList != null && m_OpenArdorVehicleList.Count > 0)
			{
				foreach (KeyValuePair<string, bool> Temp in m_OpenArdorVehicleList)
				{
					if (Temp.Value)
					{
						string key = Temp.Key;

						if (m_CurrArdorVehicleSpawnCoolTime[key] > -1f)
						{
							if (m_CurrArdorVehicleSpawnCoolTime[key] - Time.deltaTime > 0f)
							{
								m_CurrArdorVehicleSpawnCoolTime[key] -= Time.deltaTime;
							}
							else
							{
								m_CurrArdorVehicleSpawnCoolTime[key] = -2f;
								SpawnArdorVehicle(key);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns colliders back on for every tracked vehicle, undoing the disabling done in
	/// SetMovePointNumber.
	/// </summary>
	public void CameraMoveEvent()
	{
		if (m_VehicleList != null && m_VehicleList.Count > 0)
		{
			int count = m_VehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_VehicleList[i].m_Collider != null)
				{
					m_VehicleList[i].m_Collider.enabled = true;
				}
				else
				{
					if (m_VehicleList[i] != null && m_VehicleList[i].gameObject.activeSelf)
					{
						m_VehicleList[i].m_Collider = m_VehicleList[i].m_Collider;
					}

					if (m_VehicleList[i].m_Collider != null && !m_VehicleList[i].m_Collider.enabled)
					{
						m_VehicleList[i].m_Collider.enabled = true;
					}
				}
			}
		}

		if (m_ArdorVehicleList != null && m_ArdorVehicleList.Count > 0)
		{
			int count = m_ArdorVehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_ArdorVehicleList[i].m_Collider != null)
				{
					m_ArdorVehicleList[i].m_Collider.enabled = true;
				}
				else
				{
					if (m_ArdorVehicleList[i] != null && m_ArdorVehicleList[i].gameObject.activeSelf)
					{
						m_ArdorVehicleList[i].m_Collider = m_ArdorVehicleList[i].m_Collider;
					}

					if (m_ArdorVehicleList[i].m_Collider != null && !m_ArdorVehicleList[i].m_Collider.enabled)
					{
						m_ArdorVehicleList[i].m_Collider.enabled = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// num is one-based: num 3 selects index 2 of both move point lists. Every live vehicle has its
	/// collider disabled and is retargeted to the left point, or to the right point when reversed,
	/// matching how the spawners set destinations.
	/// </summary>
	public void SetMovePointNumber(int num)
	{
		m_VehicleMovePoint = num - 1;

		if (m_VehicleList != null && m_VehicleList.Count > 0)
		{
			int count = m_VehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				m_VehicleList[i].m_Collider.enabled = false;
				Transform endPoint = m_LeftMovePoint[m_VehicleMovePoint];
				if (m_VehicleList[i].m_IsReverse)
				{
					endPoint = m_RightMovePoint[m_VehicleMovePoint];
				}
				m_VehicleList[i].m_EndPoint = endPoint;
			}
		}

		if (m_ArdorVehicleList != null && m_ArdorVehicleList.Count > 0)
		{
			int count = m_ArdorVehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				m_ArdorVehicleList[i].m_Collider.enabled = false;
				Transform endPoint = m_LeftMovePoint[m_VehicleMovePoint];
				if (m_ArdorVehicleList[i].m_IsReverse)
				{
					endPoint = m_RightMovePoint[m_VehicleMovePoint];
				}
				m_ArdorVehicleList[i].m_EndPoint = endPoint;
			}
		}
	}

	/// <summary>
	/// Adds m_TapCoin from every vehicle in both lists whose m_IsRace is set; vehicles that are not
	/// racing add nothing, and empty lists give 0.
	/// </summary>
	public long GetTapGold()
	{
		long gold = 0;

		if (m_VehicleList != null && m_VehicleList.Count > 0)
		{
			int count = m_VehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_VehicleList[i].m_IsRace)
				{
					gold += m_VehicleList[i].m_TapCoin;
				}
			}
		}

		if (m_ArdorVehicleList != null && m_ArdorVehicleList.Count > 0)
		{
			int count = m_ArdorVehicleList.Count;
			for (int i = 0; i < count; i++)
			{
				if (m_ArdorVehicleList[i].m_IsRace)
				{
					gold += m_ArdorVehicleList[i].m_TapCoin;
				}
			}
		}

		return gold;
	}

	/// <summary>
	/// Only the lane counts change; the lane flags and cooldowns built by Init stay as they are.
	/// </summary>
	public void RefreshLanePoint(TBCityLevel level)
	{
		m_CarLaneNumber = level.Car;
		m_TrainLaneNumber = level.Train;
		m_ShipLaneNumber = level.Ship;
		m_HelicopterLaneNumber = level.Helicopter;
		m_LightPlaneLaneNumber = level.LightPlane;
		m_PlaneLaneNumber = level.Plane;
	}

	/// <summary>
	/// Spawns one regular vehicle for PR level row idx. Every early return calls ResetVehicle so
	/// the row's countdown restarts, while a successful spawn leaves the cooldown paused at -2.
	/// </summary>
	private void SpawnVehicle(int idx)
    {
        if (m_tbPRLevelList != null && m_tbPRLevelList.Count >= idx && !string.IsNullOrEmpty(m_tbPRLevelList[idx].Prefab))
        {
            int laneMaxNum = 0;
            List<Transform> LanePointList = null;
            VehicleType vehicleType = VehicleType.Car;

            bool IsFixLine = true;
            List<bool> fixLineOn = null;

			int arderOpenCount = 0;

			// The row's Type selects lane count, lane points and flags. Only train keeps IsFixLine
			// true, so only trains claim a lane in fixLineOn.
			if (m_tbPRLevelList[idx].Type.ToLower() == "car")
            {
                IsFixLine = false;
                laneMaxNum = m_CarLaneNumber;
                LanePointList = m_CarLanePointList;
                vehicleType = VehicleType.Car;

                arderOpenCount = m_ArdorCarOpenCount;
            }
            else if (m_tbPRLevelList[idx].Type.ToLower() == "ship")
            {
                IsFixLine = false;
                fixLineOn = m_ShipLineOn;
                laneMaxNum = m_ShipLaneNumber;
                LanePointList = m_ShipLanePointList;
                vehicleType = VehicleType.Ship;

                arderOpenCount = m_ArdorShipOpenCount;
            }
            else if (m_tbPRLevelList[idx].Type.ToLower() == "train")
            {
                fixLineOn = m_TrainLineOn;
                laneMaxNum = m_TrainLaneNumber;
                LanePointList = m_TrainLanePointList;
                vehicleType = VehicleType.Train;

                arderOpenCount = m_ArdorTrainOpenCount;
            }
            else if (m_tbPRLevelList[idx].Type.ToLower() == "helicopter")
            {
                IsFixLine = false;
                fixLineOn = m_HelicopterLineOn;
                laneMaxNum = m_HelicopterLaneNumber;
                LanePointList = m_HelicopterLanePointList;
                vehicleType = VehicleType.Helicopter;

                arderOpenCount = m_ArdorHelicopterOpenCount;
            }
            else if (m_tbPRLevelList[idx].Type.ToLower() == "lightplane")
            {
                IsFixLine = false;
                fixLineOn = m_LightPlaneLineOn;
                laneMaxNum = m_LightPlaneLaneNumber;
                LanePointList = m_LightPlaneLanePointList;
                vehicleType = VehicleType.LightPlane;

                arderOpenCount = m_ArdorLightPlaneOpenCount;
            }
            else if (m_tbPRLevelList[idx].Type.ToLower() == "plane")
            {
                IsFixLine = false;
                fixLineOn = m_PlaneLineOn;
                laneMaxNum = m_PlaneLaneNumber;
                LanePointList = m_planeLanePointList;
                vehicleType = VehicleType.Plane;

                arderOpenCount = m_ArdorPlaneOpenCount;
            }
            else
            {
                // An unknown type leaves laneMaxNum at 0, so the check below resets the cooldown.
                Debug.Log(m_tbPRLevelList[idx].Type.ToLower());
            }

            // This kind has no usable lanes at the current city level.
            if (laneMaxNum == 0)
            {
                ResetVehicle(idx);
                return;
            }

            // 차량 스폰 라인
            int laneNum = (int)((Random.value) * laneMaxNum); // 스폰 레인
            // Random.value can return exactly 1, which would produce laneMaxNum, so the result is
            // clamped. With 3 lanes, 0.5 gives lane 1, and 1.0 gives 3, clamped to 2.
            if (laneNum >= laneMaxNum)
            {
                laneNum = laneMaxNum - 1;
            }

            List<int> WillSpawnLaneNumberList = new List<int>();
            if (IsFixLine)
            {
                // Lanes are kept for open ardor vehicles of the same type. When their count
                // reaches the lane count or the number of lane points, no regular fixed-lane
                // vehicle spawns.
                if (arderOpenCount >= laneMaxNum || arderOpenCount >= LanePointList.Count)
                {
					ResetVehicle(idx);
					return;
                }

                // Collects free lanes among the first laneMaxNum flags; for example, flags [true,
                // false, false] with laneMaxNum 2 yield [1].
                if (fixLineOn != null && fixLineOn.Count > 0)
				{
					for (int i = 0; i < fixLineOn.Count && i < laneMaxNum; i++)
					{
						if (!fixLineOn[i])
						{
							WillSpawnLaneNumberList.Add(i);
						}
					}
				}

                if (WillSpawnLaneNumberList.Count == 0)
                {
					ResetVehicle(idx);
					return;
                }

                int randIndex = MUtil.RandomInt(0, (WillSpawnLaneNumberList.Count - 1));
				laneNum = WillSpawnLaneNumberList[randIndex];
                // Marks the chosen lane as taken, so the next fixed-lane spawn picks a different
                // one.
                fixLineOn[laneNum] = true;
            }

			// 방향 설정
			bool IsReverse = false;
			Transform targetObj = null;

            // By default the vehicle appears beside the right point and heads for the left one. In
            // about 51% of spawns the points are swapped and IsReverse is set.
            Transform endPoint = m_RightMovePoint[m_VehicleMovePoint];
            Transform startPoint = m_LeftMovePoint[m_VehicleMovePoint];

            if (Random.Range(0f, 1f) <= 0.51f)
            {
                targetObj = endPoint;
                endPoint = startPoint;
                startPoint = targetObj;
                IsReverse = true;
            }

            VehicleController vc = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Vehicles", m_tbPRLevelList[idx].Prefab, DirectoryPath.Prefabs_Car, m_Tr).GetComponent<VehicleController>();
            vc.m_VehicleManager = this;
            vc.m_Index = idx;
            vc.m_FixLane = IsFixLine;
            vc.m_FixLaneNum = laneNum;

            // 차량 정의
            vc.m_VehicleType = vehicleType;
            vc.m_MoveSpeed = m_tbPRLevelList[idx].Speed;
            vc.m_TapCoin = m_tbPRLevelList[idx].TapMargin;
            vc.m_TaxCoin = m_tbPRLevelList[idx].TaxMargin;

            // 초대석 차 아님
            vc.m_ArdorVehicle = false;

            // 방향에 따라 LookAt 다르게 설정
            float rotValue = 0f;
            if (IsReverse)
            {
                rotValue = 180f;
            }

            // 방향에 따라 Position 다르게 설정
            float SpawnValue = -(endPoint.localScale.x * 0.5f);
            if (IsReverse)
            {
                SpawnValue *= -1f;
            }

            vc.transform.rotation = Quaternion.Euler(0, rotValue, 0);

            // 기차, 배, 비행기, 헬기, 경비행기
            if (SingletonMonoBehaviour<GameManager>.Instance.UserInfo.PRLevel < 6)
            {
                // Below PR level 6, the lane index becomes the row index, so row 2 uses lane point
                // 2 whatever lane was chosen above.
                laneNum = idx;
            }

            // 스폰 위치 / SpawnPosition
            try
            {
                // Height and depth come from the lane point, and x comes from the offset computed
                // above.
                vc.transform.position = new Vector3((endPoint.position.x + SpawnValue), LanePointList[laneNum].position.y, LanePointList[laneNum].position.z);
            }
            catch (UnityException ue)
            {
                MUtil.Log(ue.StackTrace);
            }

            // The target is the point opposite the spawn side after any swap.
            vc.m_EndPoint = startPoint;
            vc.StartRace(IsReverse);
            // Tracked here so SetMovePointNumber, CameraMoveEvent and GetTapGold can reach it.
            m_VehicleList.Add(vc);
        }
    }

	/// <summary>
	/// Restarts row idx's countdown from its StanBy, so Update resumes counting that row.
	/// </summary>
	public void ResetVehicle(int idx)
	{
		m_CurrentVehicleSpawnCoolTime[idx] = m_tbPRLevelList[idx].StanBy;
	}

    /// <summary>
    /// Follows the same flow as SpawnVehicle for one ardor key. Non-car entries also need the
    /// user's city level to reach the entry's CityLevel, and there is no PR level lane override or
    /// ardor hold-back. The vehicle is stored with m_ArdorKey in m_ArdorVehicleList, and every
    /// early return calls ResetArdorVehicle.
    /// </summary>
    private void SpawnArdorVehicle(string idx)
    {
        if (m_tbArdorVehicleDic != null && m_tbArdorVehicleDic.ContainsKey(idx) && !string.IsNullOrEmpty(m_tbArdorVehicleDic[idx].Prefab))
        {
			if (m_tbArdorVehicleDic[idx].Type.ToLower() != "car")
			{
				// For example, an entry with CityLevel 5 and a user at city level 4 waits another
				// full StanBy before retrying.
				if (m_tbArdorVehicleDic[idx].CityLevel > SingletonMonoBehaviour<GameManager>.Instance.UserInfo.CityLevel)
				{
					ResetArdorVehicle(idx);
					return;
				}
			}

			int laneMaxNum = 0;
            List<Transform> LanePointList = null;
            VehicleType vehicleType = VehicleType.Car;

            bool IsFixLine = true;
            List<bool> fixLineOn = null;

            if (m_tbArdorVehicleDic[idx].Type.ToLower() == "car")
            {
                IsFixLine = false;
                laneMaxNum = m_CarLaneNumber;
                LanePointList = m_CarLanePointList;
                vehicleType = VehicleType.Car;
            }
            else if (m_tbArdorVehicleDic[idx].Type.ToLower() == "ship")
            {
                IsFixLine = false;
                fixLineOn = m_ShipLineOn;
                laneMaxNum = m_ShipLaneNumber;
                LanePointList = m_ShipLanePointList;
                vehicleType = VehicleType.Ship;
            }
            else if (m_tbArdorVehicleDic[idx].Type.ToLower() == "train")
            {
                fixLineOn = m_TrainLineOn;
                laneMaxNum = m_TrainLaneNumber;
                LanePointList = m_TrainLanePointList;
                vehicleType = VehicleType.Train;
            }
            else if (m_tbArdorVehicleDic[idx].Type.ToLower() == "helicopter")
            {
                IsFixLine = false;
                fixLineOn = m_HelicopterLineOn;
                laneMaxNum = m_HelicopterLaneNumber;
                LanePointList = m_HelicopterLanePointList;
                vehicleType = VehicleType.Helicopter;
            }
            else if (m_tbArdorVehicleDic[idx].Type.ToLower() == "lightplane")
            {
                IsFixLine = false;
                fixLineOn = m_LightPlaneLineOn;
                laneMaxNum = m_LightPlaneLaneNumber;
                LanePointList = m_LightPlaneLanePointList;
                vehicleType = VehicleType.LightPlane;
            }
            else if (m_tbArdorVehicleDic[idx].Type.ToLower() == "plane")
            {
                IsFixLine = false;
                fixLineOn = m_PlaneLineOn;
                laneMaxNum = m_PlaneLaneNumber;
                LanePointList = m_planeLanePointList;
                vehicleType = VehicleType.Plane;
            }
            else
            {
                Debug.Log(m_tbArdorVehicleDic[idx].Type.ToLower());
            }

			if (laneMaxNum == 0)
            {
                ResetArdorVehicle(idx);
                return;
            }

            // 차량 스폰 라인
            int laneNum = 0; // 스폰 레인

            List<int> WillSpawnLaneNumberList = new List<int>();
            if (IsFixLine)
            {
                if (fixLineOn != null && fixLineOn.Count > 0)
                {
                    // Free fixed lanes are searched among the first laneMaxNum flags.
                    for (int i = 0; i < laneMaxNum; i++)
                    {
                        if (!fixLineOn[i])
                        {
                            WillSpawnLaneNumberList.Add(i);
                        }
                    }
                }

                if (WillSpawnLaneNumberList.Count == 0)
                {
                    ResetArdorVehicle(idx);
                    return;
                }

                // With a single flag, its free lane is taken directly instead of picked at random.
                if (fixLineOn.Count > 0)
                {
                    if (fixLineOn.Count == 1)
                    {
                        laneNum = WillSpawnLaneNumberList[0];
                        fixLineOn[laneNum] = true;
                    }
                    else
                    {
                        int randIndex = MUtil.RandomInt(0, (WillSpawnLaneNumberList.Count - 1));
                        laneNum = WillSpawnLaneNumberList[randIndex];
                        fixLineOn[laneNum] = true;
                    }
                }
                else
                {
                    ResetArdorVehicle(idx);
                    return;
                }
            }
            else
            {
                // Non-fixed types pick a random lane among laneMaxNum, or lane 0 when only one
                // exists.
                if (laneMaxNum == 1)
                {
                    laneNum = 0;
                }
                else
                {
                    laneNum = MUtil.RandomInt(0, (laneMaxNum - 1));
                }
            }

			// Without lane points there is no position to place the vehicle, so the key waits
			// another cooldown.
			if (LanePointList == null || LanePointList.Count == 0)
			{
				ResetArdorVehicle(idx);
				return;
			}

			// 방향 설정
			bool IsReverse = false;
			Transform targetObj = null;

            Transform endPoint = m_RightMovePoint[m_VehicleMovePoint];
            Transform startPoint = m_LeftMovePoint[m_VehicleMovePoint];

            if (Random.Range(0f, 1f) <= 0.51f)
            {
                targetObj = endPoint;
                endPoint = startPoint;
                startPoint = targetObj;
                IsReverse = true;
            }

            VehicleController vc = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Vehicles", m_tbArdorVehicleDic[idx].Prefab, DirectoryPath.Prefabs_Car, m_Tr).GetComponent<VehicleController>();
            vc.m_VehicleManager = this;
            vc.m_ArdorKey = idx;
            vc.m_FixLane = IsFixLine;
            vc.m_FixLaneNum = laneNum;

            // 차량 정의
            vc.m_VehicleType = vehicleType;
			vc.m_MoveSpeed = m_tbArdorVehicleDic[idx].Speed;
			vc.m_TapCoin = m_tbArdorVehicleDic[idx].TapMargin;
			vc.m_TaxCoin = m_tbArdorVehicleDic[idx].TaxMargin;

            // 초대석 차
            vc.m_ArdorVehicle = true;

            // 방향에 따라 LookAt 다르게 설정
            float rotValue = 0f;
            if (IsReverse)
            {
                rotValue = 180f;
            }

            // 방향에 따라 Position 다르게 설정
            float SpawnValue = -(endPoint.localScale.x * 0.5f);
            if (IsReverse)
            {
                SpawnValue *= -1f;
            }

            vc.transform.rotation = Quaternion.Euler(0, rotValue, 0);

            // 스폰 위치 / SpawnPosition
            try
            {
                vc.transform.position = new Vector3((endPoint.position.x + SpawnValue), LanePointList[laneNum].position.y, LanePointList[laneNum].position.z);
            }
            catch (UnityException ue)
            {
                MUtil.Log(ue.StackTrace);
            }

            vc.m_EndPoint = startPoint;
            vc.StartRace(IsReverse);
            m_ArdorVehicleList.Add(vc);
        }
    }

	/// <summary>
	/// Restarts the key's countdown from its StanBy; the key must exist in both dictionaries.
	/// </summary>
	public void ResetArdorVehicle(string idx)
	{
		m_CurrArdorVehicleSpawnCoolTime[idx] = m_tbArdorVehicleDic[idx].StanBy;
	}
}
