/*
 * Fills one leaderboard row from a RankInfo: the rank text, the name, and the colour plus
 * highlight background, which both depend on whether the row is the player's.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 排行榜子项
/// </summary>
public class RankItem : MonoBehaviour {

	public Text rank;	//名次（米）
	public Text rankName;	//人名
	public GameObject whiteBg;  //白色背景
	private string playerTextColor = "#D47136";  //设置玩家排名栏
	private string otherTextColor = "#837F83";   //其他玩家的排名栏
	//设置该条的排名信息
	public void SetInfo(RankInfo rInfo){
		// The zstring block formats without building intermediate strings; for rank 3 and mileage
		// 1200 it gives "3-1200米".
		using (GameFramework.zstring.Block ())
        {
            //设置排行榜上的名次（米）
            rank.text = GameFramework.zstring.Format("{0}-{1}米", rInfo.rank, rInfo.len).Intern();
        }	
		rankName.text = rInfo.name;
		//玩家排名
		if (rInfo.isPlayer) {
			// Only the player's row gets the white background and the orange text colour; all
			// other rows hide it and use grey.
			whiteBg.SetActive (true);
			Color tempColor;
			ColorUtility.TryParseHtmlString(playerTextColor,out tempColor);
			rank.color = tempColor;
			rankName.color = tempColor;
		} else {
			whiteBg.SetActive (false);
			Color tempColor;
			ColorUtility.TryParseHtmlString(otherTextColor,out tempColor);
			rank.color = tempColor;
			rankName.color = tempColor;
		}
	}

}
