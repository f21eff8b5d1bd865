/*
 * Refreshes the bet, level and play-type labels from saved preferences each time the object is
 * enabled, so values changed while it was hidden appear on the next enable.
 */
using UnityEngine;
using UnityEngine.UI;
using Config;
using TienLen;
using TienLen.NgonNgu;

public class GetParameterTopRight : MonoBehaviour
{

	public Text bet;
	public Text level;
	public Text type;

	
	private void OnEnable()
	{
		bet.text = NgonNguFactory.Instance.Bet + ": " + Util.MoneyToString(ZPlayerPrefs.GetInt("moneyBet"));
		level.text = NgonNguFactory.Instance.LevelLabel + ": " + LevelManager.MoneyToLevelName(ZPlayerPrefs.GetLong("chipPlayer"));
		type.text = NgonNguFactory.Instance.Type + ": " + NgonNguFactory.Instance.KieuChoiName(ZPlayerPrefs.GetInt("kieuChoi"));
	}
}
