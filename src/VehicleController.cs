/*
 * Moves a vehicle along x during a race. StartRace caches the position and direction, and Update
 * shifts that cached x each frame, leftward by default and rightward when reversed. On touching
 * m_EndPoint the vehicle removes itself from the manager's normal or keyed list and resets its
 * slot. It adds boosted tax to the game controller, frees its fixed lane flag by type, and
 * despawns to the "Vehicles" pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleController : MonoBehaviour {

	public VehicleManager m_VehicleManager;
	public int m_Index;
	public VehicleType m_VehicleType;
	public Transform m_EndPoint;
	public float m_MoveSpeed = 3f;
	public bool m_IsRace = false;
	public bool m_IsReverse = false;
	public long m_TaxCoin = 0;
	public long	m_TapCoin = 5;
	public bool m_FixLane = false;
	public int m_FixLaneNum = 0;

	public Transform m_Tr;
	/// <summary>
	/// Only x changes, so y and z stay as they were at StartRace.
	/// </summary>
	private Vector3 m_TrPosition;

	private Camera m_MainCamera;

	private Vector3 m_ViewPoint;
	
	public BoxCollider m_Collider;

	public bool m_ArdorVehicle = false;
	public string m_ArdorKey = string.Empty;
	
	void Awake () {
		m_Collider = GetComponent<BoxCollider>();
		m_Tr = transform;
	}
	
	void Update () {
		if(m_IsRace == true) {
			if(m_IsReverse == false) {
				// For example, speed 3 over a 0.02s frame moves 0.06 units left.
				m_TrPosition.x -= m_MoveSpeed * Time.deltaTime;
			} else {
				m_TrPosition.x += m_MoveSpeed * Time.deltaTime;
			}
			m_Tr.position = m_TrPosition;
		}
	}

	public int GetTapGold() {
		return 0;
	}

	/// <summary>
	/// Must run before Update moves anything. m_Tr is fetched here too in case Awake has not run
	/// yet.
	/// </summary>
	public void StartRace(bool isReverse = false) {
		if(m_MainCamera == null) {
			m_MainCamera = GameManager.Instance.CameraController.m_Camera;
		}
		m_IsReverse = isReverse;
		if(m_Tr == null) {
			m_Tr = transform;
		}
		m_TrPosition = m_Tr.position;
		m_IsRace = true;
	}

	void OnTriggerEnter(Collider col) {
		// Clearing m_IsRace first means a repeat trigger does nothing.
		if(m_IsRace && col.transform == m_EndPoint) {
			m_IsRace = false;
			if(m_ArdorVehicle == false) {
				m_VehicleManager.m_VehicleList.Remove(this);
				m_VehicleManager.ResetVehicle(m_Index);
			} else {
				m_VehicleManager.m_ArdorVehicleList.Remove(this);
				m_VehicleManager.ResetArdorVehicle(m_ArdorKey);
			}
			// The tax boost is added to the base, then the festival boost applies to that total.
			long tax = m_TaxCoin + GameManager.Instance.GetTaxBoost(m_TaxCoin);
			tax = GameManager.Instance.GetFestivalBoost(tax);
			GameManager.Instance.GameController.m_TaxCoin += tax;
			// Lane flags are indexed by m_FixLaneNum. Vehicle types not listed leave every flag
			// unchanged.
			if(m_FixLane == true) {
				if(m_VehicleType == VehicleType.Ship) {
					GameManager.Instance.VehicleManager.m_ShipLineOn[m_FixLaneNum] = false;
				} else if(m_VehicleType == VehicleType.Train) {
					GameManager.Instance.VehicleManager.m_TrainLineOn[m_FixLaneNum] = false;
				} else if(m_VehicleType == VehicleType.Helicopter) {
					GameManager.Instance.VehicleManager.m_HelicopterLineOn[m_FixLaneNum] = false;
				} else if(m_VehicleType == VehicleType.LightPlane) {
					GameManager.Instance.VehicleManager.m_LightPlaneLineOn[m_FixLaneNum] = false;
				} else if(m_VehicleType == VehicleType.Plane) {
					GameManager.Instance.VehicleManager.m_PlaneLineOn[m_FixLaneNum] = false;
				}
			}
			SpawnManager.Instance.DeSpawn("Vehicles", m_Tr, false, null);
		}
	}
}
