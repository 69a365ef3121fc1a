/*
 * Fills the seven loading-screen labels from TableManager captions, each with its own LoadingImage
 * key, so TextSetting must run after the inspector fields are set and the TableManager singleton
 * exists.
 */
using UnityEngine;

public class UILoadingImageTextSet : MonoBehaviour
{
	public UILabel UILabelLoading;

	public UILabel UILabelLoading01_01;

	public UILabel UILabelLoading01_02;

	public UILabel UILabelLoading02_01;

	public UILabel UILabelLoading02_02;

	public UILabel UILabelLoading03_01;

	public UILabel UILabelLoading03_02;

	/// <summary>
	/// Labels are set from top to bottom, and an unassigned one throws at its line, leaving the
	/// labels after it unset.
	/// </summary>
	public void TextSetting()
	{
		UILabelLoading.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage_Loading", string.Empty);
		UILabelLoading01_01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage01_Text01", string.Empty);
		UILabelLoading01_02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage01_Text02", string.Empty);
		UILabelLoading02_01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage02_Text01", string.Empty);
		UILabelLoading02_02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage02_Text02", string.Empty);
		UILabelLoading03_01.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage03_Text01", string.Empty);
		UILabelLoading03_02.text = SingletonMonoBehaviour<TableManager>.Instance.GetCaption("LoadingImage03_Text02", string.Empty);
	}
}
