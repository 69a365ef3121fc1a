/*
 * Copies localized caption text into a fixed set of NGUI labels on a game-tip panel. The fields
 * are set in the Unity inspector, and SetLabels fills every one of them from TableManager by key,
 * so it must run after the fields are assigned and the TableManager singleton exists. Most keys
 * are the field name without its m_ prefix, such as GameTip020_Text03. The extra labels in a group
 * use shared Name_ or Auto_ keys instead, so several labels across groups always show the same
 * caption. The class keeps no state beyond these label references, and each call to SetLabels
 * reads every caption anew and overwrites the text.
 */
using UnityEngine;

public class UIGameTipTextSet : MonoBehaviour
{
	/// <summary>
	/// The GameTip000 group has three labels that take the keys GameTip000_Text01,
	/// GameTip000_Text02 and GameTip000_Text03, matching their field names.
	/// </summary>
	public UILabel m_GameTip000_Text01;

	public UILabel m_GameTip000_Text02;

	public UILabel m_GameTip000_Text03;

	/// <summary>
	/// GameTip010 has a single text label, filled from the key GameTip010_Text01.
	/// </summary>
	public UILabel m_GameTip010_Text01;

	/// <summary>
	/// GameTip020 has six text labels, Text01 to Text06, and each is filled from the key of the
	/// same name.
	/// </summary>
	public UILabel m_GameTip020_Text01;

	public UILabel m_GameTip020_Text02;

	public UILabel m_GameTip020_Text03;

	public UILabel m_GameTip020_Text04;

	public UILabel m_GameTip020_Text05;

	public UILabel m_GameTip020_Text06;

	/// <summary>
	/// GameTip025 text labels Text01 to Text05 use their own keys, while this group's AutoContinue
	/// and AutoLabel labels use shared keys.
	/// </summary>
	public UILabel m_GameTip025_Text01;

	public UILabel m_GameTip025_Text02;

	public UILabel m_GameTip025_Text03;

	public UILabel m_GameTip025_Text04;

	public UILabel m_GameTip025_Text05;

	/// <summary>
	/// All three AutoContinue labels are filled from the single key Auto_Continue, so they always
	/// show identical text and changing that caption changes all three.
	/// </summary>
	public UILabel m_GameTip025_AutoContinue01;

	public UILabel m_GameTip025_AutoContinue02;

	public UILabel m_GameTip025_AutoContinue03;

	/// <summary>
	/// The four AutoLabel labels likewise all share the key Name_Auto_English rather than having
	/// one key each.
	/// </summary>
	public UILabel m_GameTip025_AutoLabel01;

	public UILabel m_GameTip025_AutoLabel02;

	public UILabel m_GameTip025_AutoLabel03;

	public UILabel m_GameTip025_AutoLabel04;

	/// <summary>
	/// GameTip030 text labels Text01 to Text06 follow the pattern where the field name matches the
	/// key.
	/// </summary>
	public UILabel m_GameTip030_Text01;

	public UILabel m_GameTip030_Text02;

	public UILabel m_GameTip030_Text03;

	public UILabel m_GameTip030_Text04;

	public UILabel m_GameTip030_Text05;

	public UILabel m_GameTip030_Text06;

	/// <summary>
	/// City, PR, Tap and Tax here take Name_City_English, Name_PR_English, Name_Tap_English and
	/// Name_Tax_English, which are the same keys used for the matching GameTip070 labels.
	/// </summary>
	public UILabel m_GameTip030_City;

	public UILabel m_GameTip030_PR;

	public UILabel m_GameTip030_Tap;

	public UILabel m_GameTip030_Tax;

	/// <summary>
	/// Fund is filled from Name_Investment and Funding from Name_Stock, so these field names do not
	/// match their keys. GameTip040's Investment and Funding labels reuse the same two keys.
	/// </summary>
	public UILabel m_GameTip030_Fund;

	public UILabel m_GameTip030_Funding;

	/// <summary>
	/// GameTip035 text labels Text01 to Text03 use their own keys.
	/// </summary>
	public UILabel m_GameTip035_Text01;

	public UILabel m_GameTip035_Text02;

	public UILabel m_GameTip035_Text03;

	/// <summary>
	/// CityLevel takes Name_CityLevel_English, while ArdorShop takes Name_ArdorShop without the
	/// _English suffix.
	/// </summary>
	public UILabel m_GameTip035_CityLevel;

	public UILabel m_GameTip035_ArdorShop;

	public UILabel m_GameTip040_Text01;

	public UILabel m_GameTip040_Text02;

	/// <summary>
	/// Investment shows Name_Investment, and both Funding01 and Funding02 show Name_Stock, so those
	/// two always match each other and GameTip030's Funding label.
	/// </summary>
	public UILabel m_GameTip040_Investment;

	public UILabel m_GameTip040_Funding01;

	public UILabel m_GameTip040_Funding02;

	/// <summary>
	/// GameTip050 has three text labels with their own keys.
	/// </summary>
	public UILabel m_GameTip050_Text01;

	public UILabel m_GameTip050_Text02;

	public UILabel m_GameTip050_Text03;

	/// <summary>
	/// Ratio and Festival are filled from Name_Ratio and Name_Festival.
	/// </summary>
	public UILabel m_GameTip050_Ratio;

	public UILabel m_GameTip050_Festival;

	/// <summary>
	/// GameTip060 has two text labels, and GameTip070 below has four, each with its own key.
	/// </summary>
	public UILabel m_GameTip060_Text01;

	public UILabel m_GameTip060_Text02;

	public UILabel m_GameTip070_Text01;

	public UILabel m_GameTip070_Text02;

	public UILabel m_GameTip070_Text03;

	public UILabel m_GameTip070_Text04;

	/// <summary>
	/// City, PR, Tap and Tax repeat the four Name_..._English keys used by GameTip030, so each of
	/// those pairs of labels carries the same caption.
	/// </summary>
	public UILabel m_GameTip070_City;

	public UILabel m_GameTip070_PR;

	public UILabel m_GameTip070_Tap;

	public UILabel m_GameTip070_Tax;

	/// <summary>
	/// Point is filled from Name_Point.
	/// </summary>
	public UILabel m_GameTip070_Point;

	/// <summary>
	/// GameTip080 has two text labels plus InputCoupon, which is filled from Name_InputCoupon.
	/// </summary>
	public UILabel m_GameTip080_Text01;

	public UILabel m_GameTip080_Text02;

	public UILabel m_GameTip080_InputCoupon;

	/// <summary>
	/// GameTip085 has one text label, filled from GameTip085_Text01.
	/// </summary>
	public UILabel m_GameTip085_Text01;

	/// <summary>
	/// GameTip090 has three text labels plus StartGame, which takes Name_StartGame.
	/// </summary>
	public UILabel m_GameTip090_Text01;

	public UILabel m_GameTip090_Text02;

	public UILabel m_GameTip090_Text03;

	public UILabel m_GameTip090_StartGame;

	/// <summary>
	/// Assigns each label's text in field order, fetching TableManager.Instance again for every
	/// label and always passing string.Empty as the second GetCaption argument. An unassigned label
	/// throws a NullReferenceException at its line, and every label after it keeps its old text.
	/// </summary>
	public void SetLabels()
	{
		m_GameTip000_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip000_Text01", string.Empty);
		m_GameTip000_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip000_Text02", string.Empty);
		m_GameTip000_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip000_Text03", string.Empty);
		m_GameTip010_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip010_Text01", string.Empty);
		m_GameTip020_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text01", string.Empty);
		m_GameTip020_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text02", string.Empty);
		m_GameTip020_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text03", string.Empty);
		m_GameTip020_Text04.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text04", string.Empty);
		m_GameTip020_Text05.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text05", string.Empty);
		m_GameTip020_Text06.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip020_Text06", string.Empty);
		m_GameTip025_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip025_Text01", string.Empty);
		m_GameTip025_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip025_Text02", string.Empty);
		m_GameTip025_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip025_Text03", string.Empty);
		m_GameTip025_Text04.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip025_Text04", string.Empty);
		m_GameTip025_Text05.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip025_Text05", string.Empty);
		// The three AutoContinue labels get one shared key, and the four AutoLabel labels get
		// another.
		m_GameTip025_AutoContinue01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Auto_Continue", string.Empty);
		m_GameTip025_AutoContinue02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Auto_Continue", string.Empty);
		m_GameTip025_AutoContinue03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Auto_Continue", string.Empty);
		m_GameTip025_AutoLabel01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Auto_English", string.Empty);
		m_GameTip025_AutoLabel02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Auto_English", string.Empty);
		m_GameTip025_AutoLabel03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Auto_English", string.Empty);
		m_GameTip025_AutoLabel04.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Auto_English", string.Empty);
		m_GameTip030_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text01", string.Empty);
		m_GameTip030_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text02", string.Empty);
		m_GameTip030_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text03", string.Empty);
		m_GameTip030_Text04.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text04", string.Empty);
		m_GameTip030_Text05.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text05", string.Empty);
		m_GameTip030_Text06.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip030_Text06", string.Empty);
		// These four Name_..._English keys are assigned again to the GameTip070 labels further
		// down.
		m_GameTip030_City.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_City_English", string.Empty);
		m_GameTip030_PR.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_PR_English", string.Empty);
		m_GameTip030_Tap.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Tap_English", string.Empty);
		m_GameTip030_Tax.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Tax_English", string.Empty);
		// Fund and Funding are filled from Name_Investment and Name_Stock, the same keys the
		// GameTip040 labels use below.
		m_GameTip030_Fund.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Investment", string.Empty);
		m_GameTip030_Funding.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Stock", string.Empty);
		m_GameTip035_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip035_Text01", string.Empty);
		m_GameTip035_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip035_Text02", string.Empty);
		m_GameTip035_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip035_Text03", string.Empty);
		m_GameTip035_CityLevel.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_CityLevel_English", string.Empty);
		m_GameTip035_ArdorShop.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_ArdorShop", string.Empty);
		m_GameTip040_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip040_Text01", string.Empty);
		m_GameTip040_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip040_Text02", string.Empty);
		// Funding01 and Funding02 both read Name_Stock.
		m_GameTip040_Investment.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Investment", string.Empty);
		m_GameTip040_Funding01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Stock", string.Empty);
		m_GameTip040_Funding02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Stock", string.Empty);
		m_GameTip050_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip050_Text01", string.Empty);
		m_GameTip050_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip050_Text02", string.Empty);
		m_GameTip050_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip050_Text03", string.Empty);
		m_GameTip050_Ratio.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Ratio", string.Empty);
		m_GameTip050_Festival.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Festival", string.Empty);
		m_GameTip060_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip060_Text01", string.Empty);
		m_GameTip060_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip060_Text02", string.Empty);
		m_GameTip070_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip070_Text01", string.Empty);
		m_GameTip070_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip070_Text02", string.Empty);
		m_GameTip070_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip070_Text03", string.Empty);
		m_GameTip070_Text04.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip070_Text04", string.Empty);
		// These repeat the GameTip030 keys.
		m_GameTip070_City.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_City_English", string.Empty);
		m_GameTip070_PR.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_PR_English", string.Empty);
		m_GameTip070_Tap.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Tap_English", string.Empty);
		m_GameTip070_Tax.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Tax_English", string.Empty);
		m_GameTip070_Point.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_Point", string.Empty);
		m_GameTip080_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip080_Text01", string.Empty);
		m_GameTip080_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip080_Text02", string.Empty);
		m_GameTip080_InputCoupon.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_InputCoupon", string.Empty);
		m_GameTip085_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip085_Text01", string.Empty);
		m_GameTip090_Text01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip090_Text01", string.Empty);
		m_GameTip090_Text02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip090_Text02", string.Empty);
		m_GameTip090_Text03.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("GameTip090_Text03", string.Empty);
		m_GameTip090_StartGame.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("Name_StartGame", string.Empty);
	}
}
