/*
 * Loads the game's tab-separated data tables into keyed dictionaries and serves lookups on them.
 * Each loader fetches the table text from a Unity resource or from a patch zip, then calls
 * Analysis to decrypt it and split it into a header-to-column map and a list of data rows. The
 * loader then reads each row through the typed Get* helpers and stores one record per row.
 * Analysis and the Get* helpers share the column map, the row list and the current table name, so
 * each loader must finish with its rows before the next table is analysed. Load runs every loader
 * in sequence on Awake, and again from LoadPatchData. The coupon table is loaded on its own from
 * text that the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class TableManager : SingletonMonoBehaviour<TableManager>
{
	public readonly bool m_Encrypt = true;

	/// <summary>
	/// Key that Analysis passes to DataManager.Decrypt for every table text, whether it came from
	/// resources, a patch or the coupon caller.
	/// </summary>
	private const string m_EncryptKey = "YOUR_TABLE_ENCRYPTION_KEY";

	private int m_MaxLevel;

	private int m_MaxTuneLevel;

	/// <summary>
	/// Table name used in error logs by the Get* helpers. Analysis sets it only when it reads from
	/// a TableFileInfo, so coupon text parsed through LoadCouponTable keeps the previous table's
	/// name in its log lines.
	/// </summary>
	private string m_AnalysisTableName;

	/// <summary>
	/// True only while LoadPatchData runs Load, so that GetTextAsset reads from m_PatchData instead
	/// of Resources.
	/// </summary>
	private bool m_LoadPatchData;

	/// <summary>
	/// Zip bytes handed to LoadPatchData. They are kept only for the length of that call and are
	/// reopened from the start for each table.
	/// </summary>
	private byte[] m_PatchData;

	private Dictionary<int, TBCityLevel> m_TBCityLevelDic = new Dictionary<int, TBCityLevel>();

	private Dictionary<int, TBPRLevel> m_TBPRLevelDic = new Dictionary<int, TBPRLevel>();

	private Dictionary<int, TBTapBoosterLevel> m_TBTapboosterLevelDic = new Dictionary<int, TBTapBoosterLevel>();

	private Dictionary<int, TBTaxBoosterLevel> m_TBTaxBoosterLevelDic = new Dictionary<int, TBTaxBoosterLevel>();

	private Dictionary<int, TBTimeResult> m_TBTimeResultDic = new Dictionary<int, TBTimeResult>();

	private Dictionary<string, TBEvent> m_TBEventDic = new Dictionary<string, TBEvent>();

	private Dictionary<string, TBCaption> m_TBCaptionDic = new Dictionary<string, TBCaption>();

	private Dictionary<int, TBRevival> m_TBRevivalDic = new Dictionary<int, TBRevival>();

	private Dictionary<string, TBBasic> m_TBBasicDic = new Dictionary<string, TBBasic>();

	private Dictionary<string, TBNPCCaption> m_TBNPCCaptionDic = new Dictionary<string, TBNPCCaption>();

	private Dictionary<int, TBCoupon> m_TBCouponDic = new Dictionary<int, TBCoupon>();

	private Dictionary<int, TBFestivalLevel> m_TBFestivalLevelDic = new Dictionary<int, TBFestivalLevel>();

	private Dictionary<string, TBArdorVehicle> m_TBArdorShopVehicleDic = new Dictionary<string, TBArdorVehicle>();

	private Dictionary<string, TBShop> m_TBShopDic = new Dictionary<string, TBShop>();

	private Dictionary<int, TBMission> m_TBMissionDic = new Dictionary<int, TBMission>();

	/// <summary>
	/// Maps each trimmed header name of the table analysed last to its column index. Analysis
	/// clears and rebuilds it, and every Get* helper reads it.
	/// </summary>
	private Dictionary<string, int> m_ParseColumnDic = new Dictionary<string, int>();

	/// <summary>
	/// Data rows of the table analysed last, with the header row removed. Each loader splits these
	/// rows on tabs right after its own Analysis call.
	/// </summary>
	private List<string> m_ParseLineList = new List<string>();

	/// <summary>
	/// Caption language code kept in PlayerPrefs. It reads "NONE" until GetCaption stores KR, JP or
	/// US from the system language on first use.
	/// </summary>
	public string Language
	{
		get
		{
			return PlayerPrefs.GetString("Language", "NONE");
		}
		set
		{
			PlayerPrefs.SetString("Language", value);
		}
	}

	private void Awake()
	{
		// Runs every loader at startup, so the tables are filled before other components ask for
		// them in Start or later.
		Load();
	}

	public void Load()
	{
		// The loaders run one after another because they share the parse buffers. Each one
		// overwrites what the loader before it left in them.
		LoadCityLevelTable();
		LoadPRLevelTable();
		LoadTapBoosterLevelTable();
		LoadTaxBoosterLevelTable();
		LoadTimeResultTable();
		LoadEventTable();
		LoadCaptionTable();
		LoadRevivalTable();
		LoadBasicTable();
		LoadNPCCaptionTable();
		LoadFestivalLevelTable();
		LoadArdorShopVehicleTable();
		LoadShopTable();
		LoadMissionTable();
	}

	public void LoadPatchData(byte[] bytes)
	{
		// Setting the flag before Load routes every GetTextAsset call to the zip. A table with no
		// matching entry gets empty text, so Analysis returns false and that table keeps the data
		// it already had. A patch therefore replaces only the tables it contains.
		m_LoadPatchData = true;
		m_PatchData = bytes;
		Load();
		// Clearing both fields afterwards sends later Load calls back to the bundled resources.
		m_LoadPatchData = false;
		m_PatchData = null;
	}

	private TableFileInfo GetTextAsset(string fileName)
	{
		// Resources.Load takes a path relative to a Resources folder with no extension, so the
		// table files sit under Table/ and are named without a suffix.
		string path = "Table/" + fileName;
		if (!m_LoadPatchData)
		{
			TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			// In this branch the returned name is the asset's own name, not the requested
			// fileName.
			return new TableFileInfo(textAsset.name, textAsset.text);
		}
		string patchData = GetPatchData(fileName);
		// An empty string stands for "no entry or read failed". Returning an empty TableFileInfo
		// makes Analysis skip the table.
		if (patchData != string.Empty)
		{
			return new TableFileInfo(fileName, patchData);
		}
		return new TableFileInfo(string.Empty, string.Empty);
	}

	// 패치 받아 온 데이터를 파싱하여 읽는다.
	private string GetPatchData(string tableName)
	{
		// The whole archive is opened again for each table and scanned from the first entry. A
		// patch with N tables is decompressed up to N times over one Load.
		try
		{
			MemoryStream baseInputStream = new MemoryStream(m_PatchData);
			ZipInputStream zipStream = new ZipInputStream(baseInputStream);
			// The archive is read with a fixed password. ZipInputStream needs it set before
			// GetNextEntry so that the encrypted entries can be read.
			zipStream.Password = "1234";
			ZipEntry nextEntry = zipStream.GetNextEntry();
			while (nextEntry != null)
			{
				// Entries are matched on the file name without directory or extension, with a
				// case-sensitive Equals. An entry such as data/CityLv.txt therefore answers the
				// request for "CityLv".
				string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(nextEntry.Name);
				if (tableName.Equals(fileNameWithoutExtension))
				{
					// Entry data is read in 102400-byte (100 KiB) chunks into a growing
					// MemoryStream until Read returns 0, so entries of any size are read in full.
					byte[] buffer = new byte[102400];
					using (MemoryStream memoryStream = new MemoryStream())
					{
						int count = 0;
						while ((count = zipStream.Read(buffer, 0, buffer.Length)) > 0)
						{
							memoryStream.Write(buffer, 0, count);
						}
						// Entry bytes are decoded as UTF-8. This text is still encrypted at this
						// point and is decrypted later in Analysis.
						string entryText = Encoding.UTF8.GetString(memoryStream.ToArray());
						baseInputStream.Close();
						zipStream.Close();
						return entryText;
					}
				}
				nextEntry = zipStream.GetNextEntry();
			}
			baseInputStream.Close();
			zipStream.Close();
		}
		catch (Exception ex)
		{
			// Any read or decompression error is only logged. The method then returns an empty
			// string, so a bad patch leaves the current tables in place.
			MUtil.Log(ex.Message);
		}
		return string.Empty;
	}

	// 텍스트를 파싱하여 우리가 사용하는 형태로 가공한다.
	private bool Analysis(TableFileInfo tableFileInfo, string index = "idx", string textData = "")
	{
		// An empty textData means the call comes from a file loader. Only then is the table name
		// for error logs taken from the file info.
		if (textData == string.Empty)
		{
			m_AnalysisTableName = tableFileInfo.m_FileName;
		}
		// Text passed in directly, as from LoadCouponTable, is trimmed. Text from a file is used
		// as it is.
		string text = (textData == string.Empty) ? tableFileInfo.m_Data : textData.Trim();
		if (text == string.Empty)
		{
			return false;
		}
		// Decryption happens before any search for the header, so the stored text is expected to
		// be encrypted in full.
		text = Singleton<DataManager>.Instance.Decrypt(text, m_EncryptKey, true, string.Empty);
		// The column map is cleared only after the empty check. An early false return leaves the
		// previous table's columns in place, but every caller stops on false.
		m_ParseColumnDic.Clear();
		// Everything before the first occurrence of the index header name is dropped, so the table
		// must contain that name. If IndexOf finds nothing it returns -1, and Substring throws.
		string tableText = text.Substring(text.IndexOf(index));
		string[] separator = new string[] { "\r\n" };
		// Rows are split only on CRLF. A table saved with bare LF line endings stays as one row. A
		// trailing CRLF gives an empty last row, which the loaders treat as the end of the data.
		string[] rows = tableText.Split(separator, StringSplitOptions.None);
		string[] headers = rows[0].Split('\t');
		for (int i = 0; i < headers.Length; i++)
		{
			char[] trimChars = new char[] { '\n', '\r', ' ' };
			// Header names are trimmed of spaces and line breaks before they become keys. Two
			// columns with the same trimmed name make Dictionary.Add throw.
			m_ParseColumnDic.Add(headers[i].Trim(trimChars), i);
		}
		m_ParseLineList.Clear();
		// Row 0 is the header, so data rows start at index 1 and keep their original order.
		for (int j = 1; j < rows.Length; j++)
		{
			m_ParseLineList.Add(rows[j]);
		}
		return true;
	}

	private int GetInt(string[] fields, string columnName)
	{
		// A column missing from the header is logged with the table and column names and read as
		// 0, so one renamed column does not stop the load.
		if (!m_ParseColumnDic.ContainsKey(columnName))
		{
			MUtil.LogError("Not Exist Key:" + m_AnalysisTableName + " " + columnName);
			return 0;
		}
		int column = m_ParseColumnDic[columnName];
		int result;
		// TryParse leaves result at 0 on failure. An empty cell therefore quietly becomes 0, while
		// text such as "12a" is logged and also becomes 0. A row with fewer cells than headers
		// throws IndexOutOfRangeException here.
		if (!int.TryParse(fields[column], out result) && !fields[column].Equals(string.Empty))
		{
			MUtil.LogError("Parse Error:" + m_AnalysisTableName + " " + columnName + " " + fields[column]);
		}
		return result;
	}

	private long GetLong(string[] fields, string columnName)
	{
		if (!m_ParseColumnDic.ContainsKey(columnName))
		{
			MUtil.LogError("Not Exist Key:" + m_AnalysisTableName + " " + columnName);
			return 0;
		}
		int column = m_ParseColumnDic[columnName];
		long result;
		// Same rules as GetInt, over the long range. Large costs and experience values are read
		// with this helper.
		if (!long.TryParse(fields[column], out result) && !fields[column].Equals(string.Empty))
		{
			MUtil.LogError("Parse Error:" + m_AnalysisTableName + " " + columnName + " " + fields[column]);
		}
		return result;
	}

	/// <summary>
	/// Same contract as GetInt. The tables write decimals with a point, whatever the device's culture.
	/// </summary>
	private float GetFloat(string[] fields, string columnName)
	{
		if (!m_ParseColumnDic.ContainsKey(columnName))
		{
			MUtil.LogError("Not Exist Key:" + columnName);
			return 0f;
		}
		int column = m_ParseColumnDic[columnName];
		float result;
		// As with GetInt, an empty cell gives 0 without a log entry. The invariant culture means
		// "1.5" reads as 1.5 even where the device culture uses a decimal comma.
		if (!float.TryParse(fields[column], NumberStyles.Float, CultureInfo.InvariantCulture, out result) && !fields[column].Equals(string.Empty))
		{
			MUtil.LogError("Parse Error:" + m_AnalysisTableName + " " + columnName + " " + fields[column]);
		}
		return result;
	}

	private string GetString(string[] fields, string columnName)
	{
		if (!m_ParseColumnDic.ContainsKey(columnName))
		{
			MUtil.LogError("Not Exist Key:" + columnName);
			return string.Empty;
		}
		int column = m_ParseColumnDic[columnName];
		string cell = fields[column];
		// A null or empty cell comes back as string.Empty, so callers never receive null from this
		// helper.
		if (string.IsNullOrEmpty(cell))
		{
			cell = string.Empty;
		}
		else
		{
			// Edge spaces and line breaks are removed. The two-character sequence backslash-n in
			// the cell becomes a real newline, so "A\nB" as typed in the table shows on two lines.
			cell = cell.Trim('\n', '\r', ' ').Replace("\\n", "\n");
		}
		return cell;
	}

	private string GetStringOriginal(string[] fields, string columnName)
	{
		if (!m_ParseColumnDic.ContainsKey(columnName))
		{
			MUtil.LogError("Not Exist Key:" + columnName);
			return string.Empty;
		}
		int column = m_ParseColumnDic[columnName];
		// Applies the same trimming and newline conversion as GetString.
		string cell = fields[column];
		if (string.IsNullOrEmpty(cell))
		{
			cell = string.Empty;
		}
		else
		{
			cell = cell.Trim('\n', '\r', ' ').Replace("\\n", "\n");
		}
		return cell;
	}

	private void LoadCityLevelTable()
	{
		// Every table is found by its "IDX" header, which must also be the first column for the
		// end-of-data test below.
		if (!Analysis(GetTextAsset("CityLv"), "IDX"))
		{
			return;
		}
		// Clearing after a successful Analysis means a table that cannot be read keeps its
		// previous rows rather than ending up empty.
		m_TBCityLevelDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			// The first row whose first cell is empty ends the table. This stops on the blank row
			// left by a trailing CRLF, and any rows after a blank line are ignored.
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBCityLevel tCityLevel = new TBCityLevel();
			tCityLevel.Idx = GetInt(fields, "IDX");
			tCityLevel.Exp = GetLong(fields, "Exp");
			tCityLevel.CostCondition = GetInt(fields, "CostCondition");
			// Cost goes through long.Parse rather than GetLong. An empty or non-numeric Cost cell
			// throws FormatException and stops this load.
			tCityLevel.Cost = long.Parse(GetString(fields, "Cost"));
			tCityLevel.TapBooster = GetFloat(fields, "TapBooster");
			tCityLevel.TaxBooster = GetFloat(fields, "TaxBooster");
			tCityLevel.Camera = GetInt(fields, "Camera");
			tCityLevel.Building = GetInt(fields, "Building");
			tCityLevel.SubBuild = GetInt(fields, "SubBuild");
			tCityLevel.Helicopter = GetInt(fields, "Helicopter");
			tCityLevel.LightPlane = GetInt(fields, "LightPlane");
			tCityLevel.Plane = GetInt(fields, "Plane");
			tCityLevel.Car = GetInt(fields, "Car");
			tCityLevel.Ship = GetInt(fields, "Ship");
			tCityLevel.Train = GetInt(fields, "Train");
			tCityLevel.Caption = GetString(fields, "Caption");
			// Add throws on a repeated IDX value. That would end the load part way, with the rows
			// read so far already in the dictionary.
			m_TBCityLevelDic.Add(tCityLevel.Idx, tCityLevel);
		}
	}

	public TBCityLevel GetCityLevel(int idx, bool callUpdate = false)
	{
		// callUpdate only silences the error log. Callers that probe for a next level which may
		// not exist pass true and check for null.
		if (m_TBCityLevelDic.ContainsKey(idx))
		{
			return m_TBCityLevelDic[idx];
		}
		if (!callUpdate)
		{
			MUtil.LogError("Table : Not Exit Key CityLevel");
		}
		return null;
	}

	public TBCityLevel GetMaxCityLevel()
	{
		// The scan keeps the largest Idx, starting from -1. On an empty table the final lookup
		// asks for key -1 and throws KeyNotFoundException.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBCityLevel> item in m_TBCityLevelDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBCityLevelDic[maxIdx];
	}

	private void LoadPRLevelTable()
	{
		if (!Analysis(GetTextAsset("PrLv"), "IDX"))
		{
			return;
		}
		// Same row loop as the city level table: the first blank IDX ends it, and repeated IDX
		// values throw.
		m_TBPRLevelDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBPRLevel tPRLevel = new TBPRLevel();
			tPRLevel.Idx = GetInt(fields, "IDX");
			tPRLevel.Type = GetString(fields, "Type");
			tPRLevel.TypeValue = GetInt(fields, "TypeValue");
			tPRLevel.Prefab = GetString(fields, "Prefab");
			tPRLevel.Cost = GetLong(fields, "Cost");
			tPRLevel.TapMargin = GetInt(fields, "TapMargin");
			tPRLevel.TaxMargin = GetInt(fields, "TaxMargin");
			tPRLevel.Speed = GetFloat(fields, "Speed");
			// The property spelled StanBy is filled from the column named StandBy.
			tPRLevel.StanBy = GetFloat(fields, "StandBy");
			tPRLevel.CityLevel = GetInt(fields, "CityLv");
			tPRLevel.CityExp = GetLong(fields, "CityExp");
			tPRLevel.Caption = GetString(fields, "Caption");
			m_TBPRLevelDic.Add(tPRLevel.Idx, tPRLevel);
		}
	}

	public TBPRLevel GetPRLevel(int idx, bool callUpdate = false)
	{
		if (m_TBPRLevelDic.ContainsKey(idx))
		{
			return m_TBPRLevelDic[idx];
		}
		if (!callUpdate)
		{
			MUtil.LogError("Table : Not Exit Key PRLevel");
		}
		return null;
	}

	public TBPRLevel GetMaxPRLevel()
	{
		// Same linear maximum search as GetMaxCityLevel, and it throws on an empty table in the
		// same way.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBPRLevel> item in m_TBPRLevelDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBPRLevelDic[maxIdx];
	}

	public List<TBPRLevel> GetPRLevelList()
	{
		// The list follows dictionary enumeration order, not sorted order. An empty table is
		// logged and gives an empty list, not null.
		List<TBPRLevel> list = new List<TBPRLevel>();
		foreach (KeyValuePair<int, TBPRLevel> item in m_TBPRLevelDic)
		{
			if (item.Value != null)
			{
				list.Add(item.Value);
			}
		}
		if (list.Count <= 0)
		{
			MUtil.LogError("Table: Not Exist Key");
		}
		return list;
	}

	private void LoadTapBoosterLevelTable()
	{
		if (!Analysis(GetTextAsset("TapBoosterLv"), "IDX"))
		{
			return;
		}
		// Same loading pattern as the other level tables, with the IDX value as the dictionary
		// key.
		m_TBTapboosterLevelDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBTapBoosterLevel tTapBoosterLevel = new TBTapBoosterLevel();
			tTapBoosterLevel.Idx = GetInt(fields, "IDX");
			tTapBoosterLevel.Cost = GetLong(fields, "Cost");
			tTapBoosterLevel.Booster = GetFloat(fields, "Booster");
			tTapBoosterLevel.CityLevel = GetInt(fields, "CityLv");
			tTapBoosterLevel.PRLevel = GetInt(fields, "PrLv");
			tTapBoosterLevel.CityExp = GetLong(fields, "CityExp");
			tTapBoosterLevel.Caption = GetString(fields, "Caption");
			m_TBTapboosterLevelDic.Add(tTapBoosterLevel.Idx, tTapBoosterLevel);
		}
	}

	public TBTapBoosterLevel GetTapBoosterLevel(int idx, bool callUpdate = false)
	{
		if (m_TBTapboosterLevelDic.ContainsKey(idx))
		{
			return m_TBTapboosterLevelDic[idx];
		}
		if (!callUpdate)
		{
			MUtil.LogError("Table : Not Exit Key TBTapBoosterLevel");
		}
		return null;
	}

	public TBTapBoosterLevel GetMaxTapBoosterLevel()
	{
		// Picks the highest Idx. An empty table makes the lookup of -1 throw.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBTapBoosterLevel> item in m_TBTapboosterLevelDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBTapboosterLevelDic[maxIdx];
	}

	private void LoadTaxBoosterLevelTable()
	{
		if (!Analysis(GetTextAsset("TaxBoosterLv"), "IDX"))
		{
			return;
		}
		// Same loading pattern as the tap booster table, read from its own file.
		m_TBTaxBoosterLevelDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBTaxBoosterLevel tTaxBoosterLevel = new TBTaxBoosterLevel();
			tTaxBoosterLevel.Idx = GetInt(fields, "IDX");
			tTaxBoosterLevel.Cost = GetLong(fields, "Cost");
			tTaxBoosterLevel.Booster = GetFloat(fields, "Booster");
			tTaxBoosterLevel.CityLevel = GetInt(fields, "CityLv");
			tTaxBoosterLevel.PRLevel = GetInt(fields, "PrLv");
			tTaxBoosterLevel.CityExp = GetLong(fields, "CityExp");
			tTaxBoosterLevel.Caption = GetString(fields, "Caption");
			m_TBTaxBoosterLevelDic.Add(tTaxBoosterLevel.Idx, tTaxBoosterLevel);
		}
	}

	public TBTaxBoosterLevel GetTaxBoosterLevel(int idx, bool callUpdate = false)
	{
		if (m_TBTaxBoosterLevelDic.ContainsKey(idx))
		{
			return m_TBTaxBoosterLevelDic[idx];
		}
		if (!callUpdate)
		{
			MUtil.LogError("Table : Not Exit Key TBTaxBoosterLevel");
		}
		return null;
	}

	public TBTaxBoosterLevel GetMaxTaxBoosterLevel()
	{
		// Picks the highest Idx. An empty table makes the lookup of -1 throw.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBTaxBoosterLevel> item in m_TBTaxBoosterLevelDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBTaxBoosterLevelDic[maxIdx];
	}

	private void LoadTimeResultTable()
	{
		if (!Analysis(GetTextAsset("TimeResult"), "IDX"))
		{
			return;
		}
		// Rows are keyed by their integer IDX. A repeated value throws on Add.
		m_TBTimeResultDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBTimeResult tTimeResult = new TBTimeResult();
			tTimeResult.Idx = GetInt(fields, "IDX");
			tTimeResult.Cost = GetLong(fields, "Cost");
			tTimeResult.Time = GetInt(fields, "Time");
			tTimeResult.Result = GetInt(fields, "Result");
			tTimeResult.CityLevel = GetInt(fields, "CityLv");
			tTimeResult.PRLevel = GetInt(fields, "PrLv");
			tTimeResult.CityExp = GetLong(fields, "CityExp");
			tTimeResult.Caption = GetString(fields, "Caption");
			m_TBTimeResultDic.Add(tTimeResult.Idx, tTimeResult);
		}
	}

	public TBTimeResult GetTimeResult(int idx, bool callUpdate = false)
	{
		if (m_TBTimeResultDic.ContainsKey(idx))
		{
			return m_TBTimeResultDic[idx];
		}
		if (!callUpdate)
		{
			MUtil.LogError("Table : Not Exit Key TBTimeResult");
		}
		return null;
	}

	public TBTimeResult GetMaxTimeResult()
	{
		// Picks the highest Idx. An empty table makes the lookup of -1 throw.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBTimeResult> item in m_TBTimeResultDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBTimeResultDic[maxIdx];
	}

	private void LoadEventTable()
	{
		if (!Analysis(GetTextAsset("Event"), "IDX"))
		{
			return;
		}
		// Event rows are keyed by the IDX text, not a number, so keys compare as case-sensitive
		// strings.
		m_TBEventDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBEvent tEvent = new TBEvent();
			tEvent.Idx = GetString(fields, "IDX");
			tEvent.Type = GetString(fields, "Type");
			tEvent.Effect = GetString(fields, "Effect");
			tEvent.Image = GetString(fields, "Image");
			tEvent.EffectValue01 = GetString(fields, "EffectValue01");
			tEvent.EffectValue02 = GetString(fields, "EffectValue02");
			tEvent.CityLevel = GetInt(fields, "CityLv");
			tEvent.RewardPoint = GetInt(fields, "RewardPoint");
			tEvent.Probability = GetFloat(fields, "Probability");
			tEvent.Challenge = GetLong(fields, "Challenge");
			tEvent.ChallengeProbability = GetFloat(fields, "ChallengeProbability");
			// The property Defence is filled from the column spelled Defense.
			tEvent.Defence = GetFloat(fields, "Defense");
			tEvent.MinProbability = GetFloat(fields, "MinProbability");
			tEvent.Caption = GetString(fields, "Caption");
			tEvent.Discription = GetString(fields, "Discription");
			tEvent.Sort = GetString(fields, "Sort");
			m_TBEventDic.Add(tEvent.Idx, tEvent);
		}
	}

	public TBEvent GetEvent(string idx)
	{
		if (m_TBEventDic.ContainsKey(idx))
		{
			return m_TBEventDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBEvent");
		return null;
	}

	public List<TBEvent> GetEventList()
	{
		// An empty event table is logged and gives null, unlike GetPRLevelList, which gives an
		// empty list. Callers must check for null.
		if (m_TBEventDic.Count > 0)
		{
			List<TBEvent> list = new List<TBEvent>();
			foreach (KeyValuePair<string, TBEvent> item in m_TBEventDic)
			{
				list.Add(item.Value);
			}
			return list;
		}
		MUtil.LogError("Table: Not Exist Key : TBEvent");
		return null;
	}

	private void LoadCaptionTable()
	{
		if (!Analysis(GetTextAsset("Caption"), "IDX"))
		{
			return;
		}
		// Caption rows keep one text per language, keyed by the IDX string.
		m_TBCaptionDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBCaption tCaption = new TBCaption();
			tCaption.Idx = GetString(fields, "IDX");
			tCaption.KR = GetString(fields, "KR");
			tCaption.US = GetString(fields, "US");
			tCaption.JP = GetString(fields, "JP");
			m_TBCaptionDic.Add(tCaption.Idx, tCaption);
		}
	}

	public string GetCaption(string idx, string language = "")
	{
		if (m_TBCaptionDic.ContainsKey(idx))
		{
			// The first lookup with no stored language writes KR, JP or US to PlayerPrefs based on
			// Application.systemLanguage. Any system language other than Korean or Japanese maps
			// to US.
			if (string.IsNullOrEmpty(Language) || Language.Equals("NONE"))
			{
				if (Application.systemLanguage == SystemLanguage.Korean)
				{
					Language = "KR";
				}
				else if (Application.systemLanguage == SystemLanguage.Japanese)
				{
					Language = "JP";
				}
				else
				{
					Language = "US";
				}
			}
			// A language argument of KR, JP or US overrides the stored setting for this call only.
			// Any other non-empty value falls through to the stored language.
			if (language != string.Empty)
			{
				if (language.Equals("KR"))
				{
					return m_TBCaptionDic[idx].KR;
				}
				if (language.Equals("JP"))
				{
					return m_TBCaptionDic[idx].JP;
				}
				if (language.Equals("US"))
				{
					return m_TBCaptionDic[idx].US;
				}
			}
			// If the stored language is none of the three codes, no branch returns. The call then
			// logs as if the key were missing and returns an empty string.
			if (Language.Equals("KR"))
			{
				return m_TBCaptionDic[idx].KR;
			}
			if (Language.Equals("JP"))
			{
				return m_TBCaptionDic[idx].JP;
			}
			if (Language.Equals("US"))
			{
				return m_TBCaptionDic[idx].US;
			}
		}
		MUtil.LogError("Table : Not Exit Key TBCaption key : " + idx);
		return string.Empty;
	}

	private void LoadRevivalTable()
	{
		if (!Analysis(GetTextAsset("Revival"), "IDX"))
		{
			return;
		}
		// Revival rows are keyed by IDX but looked up mostly by Type and TypeLevel pairs in the
		// methods below.
		m_TBRevivalDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBRevival tRevival = new TBRevival();
			tRevival.Idx = GetInt(fields, "IDX");
			tRevival.Type = GetString(fields, "Type");
			tRevival.TypeLevel = GetInt(fields, "TypeLv");
			tRevival.Value = GetFloat(fields, "Value");
			tRevival.Caption = GetString(fields, "Caption");
			m_TBRevivalDic.Add(tRevival.Idx, tRevival);
		}
	}

	public TBRevival GetRevival(int idx)
	{
		if (m_TBRevivalDic.ContainsKey(idx))
		{
			return m_TBRevivalDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBRevival");
		return null;
	}

	public TBRevival GetRevivalByType(string type, int level)
	{
		if (m_TBRevivalDic.Count > 0)
		{
			// Returns the first row in enumeration order that matches both the type and the level.
			// A miss, or an empty table, is logged and gives null.
			foreach (KeyValuePair<int, TBRevival> item in m_TBRevivalDic)
			{
				if (item.Value.Type == type && item.Value.TypeLevel == level)
				{
					return item.Value;
				}
			}
		}
		MUtil.LogError("Table: Not Exist Key : " + type);
		return null;
	}

	public TBRevival GetRevivalByTypeMax(string type)
	{
		// Starting from -1 means only rows with TypeLevel 0 or above can be chosen. The strict >
		// keeps the first row seen when two rows share the top level.
		int maxLevel = -1;
		TBRevival result = null;
		if (m_TBRevivalDic.Count > 0)
		{
			foreach (KeyValuePair<int, TBRevival> item in m_TBRevivalDic)
			{
				if (item.Value.Type == type && item.Value.TypeLevel > maxLevel)
				{
					maxLevel = item.Value.TypeLevel;
					result = item.Value;
				}
			}
		}
		if (result == null)
		{
			MUtil.LogError("Table: Not Exist Key : " + type);
		}
		return result;
	}

	private void LoadBasicTable()
	{
		if (!Analysis(GetTextAsset("Basic"), "IDX"))
		{
			return;
		}
		// The basic table is a plain key-to-text map. Callers convert the Value text themselves.
		m_TBBasicDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBBasic tBasic = new TBBasic();
			tBasic.Idx = GetString(fields, "IDX");
			tBasic.Value = GetString(fields, "Value");
			m_TBBasicDic.Add(tBasic.Idx, tBasic);
		}
	}

	public string GetBasic(string idx)
	{
		// A missing key is logged and gives an empty string, not null.
		if (m_TBBasicDic.ContainsKey(idx))
		{
			return m_TBBasicDic[idx].Value;
		}
		MUtil.LogError("Table : Not Exit Key TBBasic");
		return string.Empty;
	}

	private void LoadNPCCaptionTable()
	{
		if (!Analysis(GetTextAsset("Npc_Caption"), "IDX"))
		{
			return;
		}
		// NPC caption rows are keyed by the IDX string and carry one text per language, like the
		// caption table.
		m_TBNPCCaptionDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBNPCCaption tNPCCaption = new TBNPCCaption();
			tNPCCaption.Idx = GetString(fields, "IDX");
			tNPCCaption.NPC = GetString(fields, "Npc");
			// Notice_Time and Delay are read as floats with the invariant culture.
			tNPCCaption.NoticeTime = GetFloat(fields, "Notice_Time");
			tNPCCaption.Order = GetInt(fields, "Order");
			tNPCCaption.Type = GetString(fields, "Type");
			tNPCCaption.Delay = GetFloat(fields, "Delay");
			tNPCCaption.KR = GetString(fields, "KR");
			tNPCCaption.US = GetString(fields, "US");
			tNPCCaption.JP = GetString(fields, "JP");
			m_TBNPCCaptionDic.Add(tNPCCaption.Idx, tNPCCaption);
		}
	}

	public TBNPCCaption GetNPCCaption(string idx)
	{
		if (m_TBNPCCaptionDic.ContainsKey(idx))
		{
			return m_TBNPCCaptionDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBNPCCaption");
		return null;
	}

	public List<TBNPCCaption> GetNPCCaptionListbyType(string type)
	{
		// Always returns a list, which is empty when no row has this exact, case-sensitive Type.
		List<TBNPCCaption> list = new List<TBNPCCaption>();
		if (m_TBNPCCaptionDic.Count > 0)
		{
			foreach (KeyValuePair<string, TBNPCCaption> item in m_TBNPCCaptionDic)
			{
				if (item.Value.Type == type)
				{
					list.Add(item.Value);
				}
			}
		}
		return list;
	}

	public List<TBNPCCaption> GetNPCCaptionNoticeList()
	{
		List<TBNPCCaption> list = new List<TBNPCCaption>();
		if (m_TBNPCCaptionDic.Count > 0)
		{
			foreach (KeyValuePair<string, TBNPCCaption> item in m_TBNPCCaptionDic)
			{
				// NPC "all" is matched case-sensitively. Any other NPC name is compared to the
				// user's secretary after both sides go through ToLower, so "Anna" matches "anna".
				// This needs GameManager's UserInfo to be ready when called.
				if (item.Value.Type == "Notice" && (item.Value.NPC == "all" || item.Value.NPC.ToLower() == SingletonMonoBehaviour<GameManager>.Instance.UserInfo.Secretary.ToLower()))
				{
					list.Add(item.Value);
				}
			}
		}
		return list;
	}

	public bool LoadCouponTable(string text)
	{
		// Coupon text comes from the caller, not from resources or a patch, so it is parsed
		// through the textData argument. The empty TableFileInfo is never read on this path.
		if (!Analysis(default(TableFileInfo), "IDX", text))
		{
			return false;
		}
		if (m_TBCouponDic == null)
		{
			m_TBCouponDic = new Dictionary<int, TBCoupon>();
		}
		// The coupon set is replaced as a whole on each successful call. A text that cannot be
		// read returns false and leaves the earlier coupons in place.
		m_TBCouponDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBCoupon tCoupon = new TBCoupon();
			tCoupon.Idx = GetInt(fields, "IDX");
			tCoupon.CouponCode = GetString(fields, "CouponCode");
			tCoupon.CouponType = GetString(fields, "CouponType");
			string startTime = GetString(fields, "StartTime");
			// StartTime must hold at least 12 digits at fixed positions: year in 0-3, month in
			// 4-5, day in 6-7, hour in 8-9 and minute in 10-11, with seconds set to 0. A shorter
			// or non-numeric cell throws, and an out-of-range part makes the DateTime constructor
			// throw.
			tCoupon.StartTime = new DateTime(int.Parse(startTime.Substring(0, 4)), int.Parse(startTime.Substring(4, 2)), int.Parse(startTime.Substring(6, 2)), int.Parse(startTime.Substring(8, 2)), int.Parse(startTime.Substring(10, 2)), 0);
			string endTime = GetString(fields, "EndTime");
			// EndTime uses the same fixed-position digit layout as StartTime.
			tCoupon.EndTime = new DateTime(int.Parse(endTime.Substring(0, 4)), int.Parse(endTime.Substring(4, 2)), int.Parse(endTime.Substring(6, 2)), int.Parse(endTime.Substring(8, 2)), int.Parse(endTime.Substring(10, 2)), 0);
			tCoupon.ItemType = GetString(fields, "ItemType");
			tCoupon.ItemCode = GetString(fields, "ItemCode");
			tCoupon.ItemValue = GetLong(fields, "ItemValue");
			tCoupon.Caption = GetString(fields, "Caption");
			tCoupon.CaptionOrder = GetInt(fields, "CaptionOrder");
			m_TBCouponDic.Add(tCoupon.Idx, tCoupon);
		}
		// Returns true only when at least one coupon row was stored, so a header-only text reports
		// false.
		if (m_TBCouponDic != null && m_TBCouponDic.Count > 0)
		{
			return true;
		}
		return false;
	}

	public TBCoupon GetCoupon(int idx)
	{
		if (m_TBCouponDic.ContainsKey(idx))
		{
			return m_TBCouponDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBCoupon");
		return null;
	}

	public TBCoupon GetCouponByCouponCode(string CouponCode)
	{
		// Scans in enumeration order and returns the first coupon whose code matches exactly and
		// case-sensitively.
		if (m_TBCouponDic.Count > 0)
		{
			foreach (KeyValuePair<int, TBCoupon> item in m_TBCouponDic)
			{
				if (item.Value.CouponCode.Equals(CouponCode))
				{
					return item.Value;
				}
			}
		}
		MUtil.LogError("Table: Not Exist Key : " + CouponCode);
		return null;
	}

	public List<TBCoupon> GetCouponList()
	{
		// Returns null, not an empty list, when no coupons are loaded. A caller must have run
		// LoadCouponTable with data first.
		if (m_TBCouponDic != null && m_TBCouponDic.Count > 0)
		{
			List<TBCoupon> list = new List<TBCoupon>();
			foreach (KeyValuePair<int, TBCoupon> item in m_TBCouponDic)
			{
				list.Add(item.Value);
			}
			return list;
		}
		MUtil.LogError("Table: Not Exist Key : TBCoupon List");
		return null;
	}

	private void LoadFestivalLevelTable()
	{
		if (!Analysis(GetTextAsset("Festival_Lv"), "IDX"))
		{
			return;
		}
		// Festival level rows are keyed by integer IDX. Min and max columns are read as separate
		// fields.
		m_TBFestivalLevelDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBFestivalLevel tFestivalLevel = new TBFestivalLevel();
			tFestivalLevel.Idx = GetInt(fields, "IDX");
			// The experience column is spelled EXP here, unlike the Exp header in the city level
			// table.
			tFestivalLevel.Exp = GetLong(fields, "EXP");
			tFestivalLevel.RatioMin = GetInt(fields, "Ratio_Min");
			tFestivalLevel.RatioMax = GetInt(fields, "Ratio_Max");
			tFestivalLevel.TimeMin = GetFloat(fields, "Time_Min");
			tFestivalLevel.TimeMax = GetFloat(fields, "Time_Max");
			tFestivalLevel.ADResultCountMin = GetInt(fields, "AD_ResultCount_Min");
			tFestivalLevel.ADResultCountMax = GetInt(fields, "AD_ResultCount_Max");
			m_TBFestivalLevelDic.Add(tFestivalLevel.Idx, tFestivalLevel);
		}
	}

	public TBFestivalLevel GetFestivalLevel(int idx)
	{
		if (m_TBFestivalLevelDic.ContainsKey(idx))
		{
			return m_TBFestivalLevelDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBFestivalLevel");
		return null;
	}

	public TBFestivalLevel GetMaxFestivalLevel()
	{
		// Picks the highest Idx. An empty table makes the lookup of -1 throw.
		int maxIdx = -1;
		foreach (KeyValuePair<int, TBFestivalLevel> item in m_TBFestivalLevelDic)
		{
			if (item.Value.Idx > maxIdx)
			{
				maxIdx = item.Value.Idx;
			}
		}
		return m_TBFestivalLevelDic[maxIdx];
	}

	public List<TBFestivalLevel> GetFestivalLevelList()
	{
		// Returns a new list each call, in enumeration order. An empty table is logged and gives
		// an empty list.
		List<TBFestivalLevel> list = new List<TBFestivalLevel>();
		if (m_TBFestivalLevelDic != null)
		{
			foreach (KeyValuePair<int, TBFestivalLevel> item in m_TBFestivalLevelDic)
			{
				list.Add(item.Value);
			}
		}
		if (list.Count == 0)
		{
			MUtil.LogError("Table : Not Exit Key  TBFestivalLevelList");
		}
		return list;
	}

	private void LoadArdorShopVehicleTable()
	{
		if (!Analysis(GetTextAsset("ArdorShop_Vehicle"), "IDX"))
		{
			return;
		}
		// Vehicle rows are keyed by the IDX string.
		m_TBArdorShopVehicleDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBArdorVehicle tArdorVehicle = new TBArdorVehicle();
			tArdorVehicle.Idx = GetString(fields, "IDX");
			tArdorVehicle.Type = GetString(fields, "Type");
			tArdorVehicle.CityLevel = GetInt(fields, "CityLevel");
			tArdorVehicle.Prefab = GetString(fields, "Prefab");
			tArdorVehicle.BuyType = GetString(fields, "BuyType");
			tArdorVehicle.BuyCost = GetLong(fields, "BuyCost");
			tArdorVehicle.TapMargin = GetInt(fields, "TapMargin");
			tArdorVehicle.TaxMargin = GetInt(fields, "TaxMargin");
			tArdorVehicle.Speed = GetFloat(fields, "Speed");
			// As in the PR level table, the property StanBy is filled from the StandBy column.
			tArdorVehicle.StanBy = GetFloat(fields, "StandBy");
			tArdorVehicle.Icon = GetString(fields, "Icon");
			tArdorVehicle.CityExp = GetLong(fields, "CityExp");
			tArdorVehicle.NameCaption = GetString(fields, "Name_Caption");
			m_TBArdorShopVehicleDic.Add(tArdorVehicle.Idx, tArdorVehicle);
		}
	}

	public TBArdorVehicle GetArdorShopVehicle(string idx)
	{
		if (m_TBArdorShopVehicleDic.ContainsKey(idx))
		{
			return m_TBArdorShopVehicleDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBArdorShopVehicle");
		return null;
	}

	public List<TBArdorVehicle> GetArdorShopVehicleList()
	{
		// Copies every vehicle into a new list. An empty table is logged and gives an empty list.
		List<TBArdorVehicle> list = new List<TBArdorVehicle>();
		if (m_TBFestivalLevelDic != null)
		{
			foreach (KeyValuePair<string, TBArdorVehicle> item in m_TBArdorShopVehicleDic)
			{
				list.Add(item.Value);
			}
		}
		if (list.Count == 0)
		{
			MUtil.LogError("Table : Not Exit Key  TBArdorShopVehicle");
		}
		return list;
	}

	public Dictionary<string, TBArdorVehicle> GetArdorVehicleDic()
	{
		// Returns the live dictionary itself, not a copy. Changes a caller makes show up in every
		// later lookup, and the next Load clears and refills this same instance.
		if (m_TBFestivalLevelDic != null && m_TBArdorShopVehicleDic.Count > 0)
		{
			return m_TBArdorShopVehicleDic;
		}
		MUtil.LogError("Table : Not Exit Key  TBArdorShopVehicle");
		return null;
	}

	private void LoadShopTable()
	{
		if (!Analysis(GetTextAsset("Shop"), "IDX"))
		{
			return;
		}
		// Shop rows are keyed by the IDX string. Price fields are read from the columns with the
		// _KR suffix.
		m_TBShopDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBShop tShop = new TBShop();
			tShop.Idx = GetString(fields, "IDX");
			tShop.Item = GetString(fields, "Item");
			tShop.CostType = GetString(fields, "CostType");
			tShop.Cost = GetLong(fields, "Cost_KR");
			tShop.Value = GetLong(fields, "Value_KR");
			tShop.Min = GetLong(fields, "Min_KR");
			tShop.Max = GetLong(fields, "Max_KR");
			m_TBShopDic.Add(tShop.Idx, tShop);
		}
	}

	public TBShop GetShop(string idx)
	{
		if (m_TBShopDic.ContainsKey(idx))
		{
			return m_TBShopDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBRuby");
		return null;
	}

	public List<TBShop> GetShopTableList()
	{
		List<TBShop> list = new List<TBShop>();
		// Returns every shop row in enumeration order, with no log when the table is empty.
		foreach (KeyValuePair<string, TBShop> item in m_TBShopDic)
		{
			if (item.Value != null)
			{
				list.Add(item.Value);
			}
		}
		return list;
	}

	private void LoadMissionTable()
	{
		if (!Analysis(GetTextAsset("Mission"), "IDX"))
		{
			return;
		}
		// Mission rows are keyed by integer IDX and are grouped by the Category column for random
		// selection.
		m_TBMissionDic.Clear();
		for (int i = 0; i < m_ParseLineList.Count; i++)
		{
			string[] fields = m_ParseLineList[i].Split('\t');
			if (fields[0] == string.Empty)
			{
				break;
			}
			TBMission tMission = new TBMission();
			tMission.Idx = GetInt(fields, "IDX");
			tMission.Type = GetString(fields, "Type");
			tMission.Category = GetInt(fields, "Category");
			tMission.Reward = GetString(fields, "Reward");
			tMission.RewardValue = GetLong(fields, "RewardValue");
			tMission.Effect = GetString(fields, "Effect");
			// The property EffetValue is filled from the column EffectValue01.
			tMission.EffetValue = GetLong(fields, "EffectValue01");
			tMission.Icon = GetString(fields, "Icon");
			tMission.TargetCaption = GetString(fields, "TargetCaption");
			tMission.Discription = GetString(fields, "Discription");
			m_TBMissionDic.Add(tMission.Idx, tMission);
		}
	}

	public TBMission GetMission(int idx)
	{
		if (m_TBMissionDic.ContainsKey(idx))
		{
			return m_TBMissionDic[idx];
		}
		MUtil.LogError("Table : Not Exit Key TBMission");
		return null;
	}

	/// <summary>
	/// Collects the key of every mission in the category, returns it directly when there is exactly
	/// one, and otherwise picks one at random through MUtil.RandomInt; none gives null.
	/// </summary>
	public TBMission GetMissionForCategory(int category)
	{
		if (m_TBMissionDic.Count == 0)
		{
			MUtil.LogError("Table : Not Exit Key TBMission");
			return null;
		}
		// Keys are collected rather than records, and the chosen key is looked up again in the
		// dictionary.
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, TBMission> item in m_TBMissionDic)
		{
			if (item.Value.Category == category)
			{
				list.Add(item.Key);
			}
		}
		if (list.Count == 0)
		{
			MUtil.LogError("Table : Not Exit Key TBMission " + category);
			return null;
		}
		if (list.Count == 1)
		{
			return m_TBMissionDic[list[0]];
		}
		return m_TBMissionDic[list[MUtil.RandomInt(0, list.Count - 1)]];
	}

	public List<TBMission> GetMissionList()
	{
		// Returns every mission in enumeration order. An empty table is logged and gives an empty
		// list.
		List<TBMission> list = new List<TBMission>();
		foreach (KeyValuePair<int, TBMission> item in m_TBMissionDic)
		{
			list.Add(item.Value);
		}
		if (list.Count == 0)
		{
			MUtil.LogError("Table : Not Exit Key TBMission");
		}
		return list;
	}

	/// <summary>
	/// Pairs a table's name with its raw text on the way from GetTextAsset to Analysis. The default
	/// value has both fields null, and empty strings mean "nothing to load".
	/// </summary>
	private struct TableFileInfo
	{
		public string m_FileName;

		public string m_Data;

		public TableFileInfo(string fileName, string data)
		{
			m_FileName = fileName;
			m_Data = data;
		}
	}
}
