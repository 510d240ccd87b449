/*
 * Holds the player's saved progress and per-run scoring as a singleton. Awake calls Load, which
 * reads PlayerPrefs into Locations and Achievements and spawns the current location; Save writes
 * them back on quit. A run starts with RefreshHitData, then Hit grades impacts by part and
 * magnitude and UpdateDistance adds travel, both scaled by Multiplier, and Score is their sum.
 * Achievement progress moves through AddAchievementHit, which lists in IncreaseAchievement the
 * kinds that gained a level this run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : MonoBehaviourSingleton<PlayerData>
{
	/// <summary>
	/// When set, Load wipes every PlayerPrefs key first, so all best scores and achievement
	/// progress start from defaults.
	/// </summary>
	public bool DeleteSave;
	/// <summary>
	/// Guards the location scan in Load; later Load calls only reread the location name and
	/// achievement progress.
	/// </summary>
	public bool IsInitialized;
	[SerializeField]
	private string _loc;

	public Dictionary<string, LocationData> Locations;

	public Level GeneratedLocation;
	public Material UsingMaterialForLocations;
	public Material UsingMaterialForTNT;

	private float _distance;
	[SerializeField]
	private float _distanceScore;
	[SerializeField]
	private float _hitScore;
	/// <summary>
	/// Grows with each graded hit and scales both hit score and distance score; RefreshHitData sets
	/// it back to 1.
	/// </summary>
	public float Multiplier;

	[HideInInspector]
	public Vector3 LastPosition;

	public AchievementData[] Achievements;

	public GameObject BloodEffect;
	public GameObject LargeBloodEffect;

	public static event Action<int> OnChangeScore = delegate { };
	public static event Action<string> OnChangeLocation = delegate { };
	public static Action OnLevelRefresh = delegate { };
	public static bool IsPlaying = false;
	public static bool IsPauseMagnitude = false;
	public List<HitScoreData> HitData;

	public AudioClip[]	RandomHitClips;
	public AudioSource	Source;

	/// <summary>
	/// Kinds that reached a new level since the last RefreshHitData, each listed once.
	/// </summary>
	public List<EAchievementType> IncreaseAchievement;

	public string CurrentLocation
	{
		get
		{
			return _loc;
		}
		set
		{
			_loc = value;
		}
	}

	public int Score
	{
		get
		{
			// The sum is truncated, e.g. 12.7 + 30.6 = 43.3 gives 43.
			return (int)(_hitScore + _distanceScore);
		}
	}

	public float Distance
	{
		get
		{
			return _distance;
		}
	}

	public void Awake()
	{
		Load();
	}

	public int GetBestScore(string _location)
	{
		// An unknown location reports 0 instead of throwing.
		if (!Locations.ContainsKey(_location))
			return 0;
		return Locations[_location].BestScore;
	}

	/// <summary>
	/// Needs the location in Locations, since the dictionary indexer throws on a missing key; the
	/// new best stays in memory until Save.
	/// </summary>
	public void SetBestScore(string _location)
	{
		if (Locations[_location].BestScore < Score)
			Locations[_location].BestScore = Score;
	}

	public void Load()
	{
		Debug.Log("Загрузка данных");
		if (DeleteSave)
			PlayerPrefs.DeleteAll();

		CurrentLocation = PlayerPrefs.GetString("CurrentLocation", string.Empty);

		if (!IsInitialized)
		{
			var locationObjects = Resources.LoadAll("Locations", typeof(GameObject));
			Locations = new Dictionary<string, LocationData>();
			for (var i = 0; i < locationObjects.Length; i++)
			{
				// With no saved name, LEVEL_01 is picked once the first asset is seen; a saved
				// name is kept.
				if (i == 0 && string.IsNullOrEmpty(CurrentLocation))
					CurrentLocation = "LEVEL_01";
				LocationData ld = new LocationData();
				ld.LocationObject = locationObjects[i];
				// Keyed by asset name, the same key Save writes.
				ld.BestScore = PlayerPrefs.GetInt("LocationScore_" + locationObjects[i].name, 0);
				Locations.Add(locationObjects[i].name, ld);
			}
			GenerateLocation(CurrentLocation);
		}

		for (int i = 0; i < Achievements.Length; i++)
		{
			// Level -1 marks a finished achievement, which has no stored count.
			Achievements[i].Level = PlayerPrefs.GetInt("Achievement_" + i + "_Level", 0);
			if (Achievements[i].Level != -1)
				Achievements[i].Data[Achievements[i].Level].CurrentCount = PlayerPrefs.GetInt("Achievement_" + i + "_Count", 0);
		}

		IsInitialized = true;
	}

	public void GenerateLocation(string _location)
	{
		CurrentLocation = _location;
		// Asking for the location already spawned just refreshes it and skips OnChangeLocation;
		// any other one is destroyed before the new prefab loads.
		if (GeneratedLocation != null)
		{
			if (GeneratedLocation.Name == _location)
			{
				GeneratedLocation.Refresh();
				return;
			}
			Destroy(GeneratedLocation.gameObject);
		}
		// Loads the prefab from Resources/Locations by name; its root must carry a Level
		// component.
		GeneratedLocation = ((GameObject)Instantiate(Resources.Load("Locations/" + _location, typeof(GameObject)))).GetComponent<Level>();
		GeneratedLocation.Name = _location;
		GeneratedLocation.Refresh();
		OnChangeLocation(CurrentLocation);
	}

	public void Save()
	{
		PlayerPrefs.SetString("CurrentLocation", CurrentLocation);

		foreach (KeyValuePair<string, LocationData> kvp in Locations)
		{
			PlayerPrefs.SetInt("LocationScore_" + kvp.Value.LocationObject.name, kvp.Value.BestScore);			
		}

		for (int i = 0; i < Achievements.Length; i++)
		{
			PlayerPrefs.SetInt("Achievement_" + i + "_Level", Achievements[i].Level);
			// Finished achievements store only their level, matching Load.
			if(Achievements[i].Level != -1)
				PlayerPrefs.SetInt("Achievement_" + i + "_Count", Achievements[i].Data[Achievements[i].Level].CurrentCount);
		}

		// Writes the pending PlayerPrefs values to disk.
		PlayerPrefs.Save();
		Debug.Log("Сохранение данных завершено");
	}

	public void OnApplicationPause(bool state)
	{		
		
	}

	public void OnApplicationQuit()
	{
		Save();
	}

	public int GetHitsCount()
	{
		int count = 0;
		// Totals every graded hit on every part since the last reset.
		for(int i = 0; i < HitData.Count; i++)
		{
			count += HitData[i].Hits;
		}
		return count;
	}

	public void RefreshHitData()
	{
		for (int i = 0; i < HitData.Count; i++)
		{
			// The Hits setter writes the value into every band's Count, so 0 clears each band.
			HitData[i].Hits = 0;
		}
		Multiplier = 1;
		_distance = 0;
		_hitScore = 0;
		_distanceScore = 0;
		// Distance is measured from where the hip, the part that reports it, stands once the player
		// is placed, so the player must be placed before this reset.
		LastPosition = Player.CachedTransform.position;		
		// A hip helper, when present, overrides the player root position; with several, the last
		// one found wins.
		foreach (RagdollHelper helper in Player.Instance.GetComponentsInChildren<RagdollHelper>())
			if (helper.Part == ERagdollPart.HIP)
				LastPosition = helper.transform.position;
		// A new list replaces the old one, so references taken earlier keep last run's kinds.
		IncreaseAchievement = new List<EAchievementType>();
	}

	public bool Hit(ERagdollPart _part, float _magnitude)
	{
		// Parts past the table score nothing; HitData entries must be ordered by ERagdollPart
		// value because the part is the index.
		if ((int)_part >= HitData.Count)
			return false;

		for (int i = 0; i < HitData[(int)_part].Data.Count; i++)
		{			
			float min = HitData[(int)_part].Data[i].NeedMagnitude.x;
			// Bounds are exclusive and the last band has no ceiling: with bands (1,3), (3,6),
			// (6,…) a magnitude of 10 lands in the last, while exactly 3 matches none and returns
			// false.
			float max = (i == HitData[(int)_part].Data.Count - 1) ? _magnitude + 100 : HitData[(int)_part].Data[i].NeedMagnitude.y;
			if(_magnitude > min && _magnitude < max)
			{				
				HitData[(int)_part].Data[i].Count++;
				// The multiplier rises before scoring, so this hit already uses it: Multiplier 1,
				// band Multiplier 0.5, Score 100 adds (int)(100 × 1.5) = 150.
				Multiplier += HitData[(int)_part].Data[i].Multiplier;
				_hitScore += (int)(HitData[(int)_part].Data[i].Score * Multiplier);
				OnChangeScore(Score);
				GUIIconsManager.Instance.AddIcon(_part, i);
				AddAchievementHit(HitData[(int)_part].Data[i].Achievement);

				// Each graded hit also counts toward GET_HITS_BY_FLY besides the band's own
				// achievement.
				PlayerData.Instance.AddAchievementHit(EAchievementType.GET_HITS_BY_FLY);

				if (!string.IsNullOrEmpty(HitData[(int)_part].Data[i].HitText))
					GUIIconsManager.Instance.AddMessage(HitData[(int)_part].Data[i].HitText);
				Source.PlayOneShot(RandomHitClips[UnityEngine.Random.Range(0, RandomHitClips.Length)]);
				return true;
			}
		}
		return false;
	}

	public void CreateBlood(Vector3 _position, float _magnitude)
	{
		// Magnitudes under 0.5 spawn nothing; above 5.0 the large effect is used.
		if (_magnitude < 0.5f)
			return;
		var blood = (GameObject)Instantiate((_magnitude > 5.0f) ? LargeBloodEffect : BloodEffect);
		blood.transform.position = _position;
		blood.SetActive(true);
	}

	public void UpdateDistance(Vector3 _position)
	{
		float dist = Vector3.Distance(LastPosition, _position);
		// Moves under 0.1 are neither counted nor recorded, so small steps add up against the last
		// recorded point until they pass the threshold.
		if (dist < 0.1f)
			return;
		_distance += dist;
		// Distance score uses the multiplier current at this moment, not the one at the start of
		// the run.
		_distanceScore += dist * Multiplier;
		LastPosition = _position;
	}

	/// <summary>
	/// Returns the current level's counters, or the last level's once the achievement is finished.
	/// </summary>
	public AchievData GetData(EAchievementType _type)
	{
		if (GetAchievement(_type).Level != -1)
			return Achievements[(int)_type].Data[Achievements[(int)_type].Level];
		return Achievements[(int)_type].Data[Achievements[(int)_type].Data.Length - 1];
	}

	public void RestoreAchievement(EAchievementType _type)
	{
		// Finished achievements are left alone; otherwise only the current level's count returns
		// to 0.
		if (Achievements[(int)_type].Level == -1)
			return;
		GetData(_type).CurrentCount = 0;
	}

	public AchievementData GetAchievement(EAchievementType _type)
	{
		return Achievements[(int)_type];
	}


	public void AddAchievementHit(EAchievementType _type)
	{
		// Increase runs first, so progress counts even when the kind is already listed.
		if(GetAchievement(_type).Increase() && !IncreaseAchievement.Contains(_type))
			IncreaseAchievement.Add(_type);
	}

	[Serializable]
	public class LocationData
	{
		public UnityEngine.Object LocationObject;
		public int BestScore;
	}

	[Serializable]
	public class PartData
	{
		/// <summary>
		/// x is the lower bound and y the upper, both exclusive; y is ignored on a part's last
		/// band.
		/// </summary>
		public Vector2 NeedMagnitude;
		public float Multiplier;
		public float Score;
		public string HitText;
		public int Count;
		public string Name;
		public EAchievementType Achievement = EAchievementType.NONE;
	}

	[Serializable]
	public class HitScoreData
	{
		public ERagdollPart Part;
		public List<PartData> Data;

		public int Hits
		{
			get
			{
				int count = 0;
				for(int i = 0 ; i < Data.Count; i++)
				{
					count += Data[i].Count;
				}
				return count;
			}
			set
			{
				for (int i = 0; i < Data.Count; i++)
				{
					Data[i].Count = value;
				}
			}
		}
	}

	[Serializable]
	public class AchievData
	{
		public int NeedCount;
		public int CurrentCount;
	}

	[Serializable]
	public class AchievementData
	{
		public EAchievementType Type;
		public int Level;
		public string Description;

		public AchievData[] Data;

		/// <summary>
		/// Returns true on reaching a level: NeedCount 5 with count 4 becomes 5 and Level goes 0 to
		/// 1; passing the last level sets -1, after which calls do nothing.
		/// </summary>
		public bool Increase()
		{
			if (Level == -1)
				return false;
			Data[Level].CurrentCount++;
			if (Data[Level].CurrentCount >= Data[Level].NeedCount)
			{
				Level++;
				if (Level >= Data.Length)
					Level = -1;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replaces "&lt;i&gt;" with NeedCount of level Level - _dicreaseLevel; the default 1 gives
		/// the level just completed, and a finished achievement uses its last level.
		/// </summary>
		public string GetDescription(int _dicreaseLevel = 1)
		{
			string result = string.Empty;
			if (Level != -1)			
				result += Description.Replace("<i>", Data[Level - _dicreaseLevel].NeedCount.ToString());
			else			
				result += Description.Replace("<i>", Data[Data.Length - 1].NeedCount.ToString());			
			return result;
		}
	}


}
