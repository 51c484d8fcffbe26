/// <summary>
/// Holds one leaderboard row: position, mileage, name, whether it is the player's row and whether
/// it is shown in the top ten; SetInfo refills an existing instance.
/// </summary>
public class RankInfo{
	public int rank;	//名次
	public int len;		//里程数
	public string name;	//名字
	public bool isPlayer;	//是否玩家自己
	public bool isShow;		//是否显示在排行榜的前十名的列表中
	public RankInfo(int r, int l, string n, bool isplayer, bool isShow){
		this.rank = r;
		this.len = l;
		this.name = n;
		this.isPlayer = isplayer;
		this.isShow = isShow;
	}

	public void SetInfo(int r, int l, string n, bool isplayer, bool isShow){
		this.rank = r;
		this.len = l;
		this.name = n;
		this.isPlayer = isplayer;
		this.isShow = isShow;

	}
}
