/*
 * Plain holders for leaderboard replies. Every RankData field is a string filled by
 * WebService.GetRankList through Convert.ToString, so numeric fields such as maxWave and rankNum
 * must be parsed before doing arithmetic or sorting.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rank {
	public string type { get; set; }
	public string code { get; set; }
	public List<RankData> dataList { get; set; }
}

public class RankData {
	public string id { get; set; }
	public string userId { get; set; }
	public string userName { get; set; }
	public string userHead { get; set; }
	public string type { get; set; }
	public string maxWave { get; set; }
	public string createDate { get; set; }
	public string heroIds { get; set; }
	public string heroLvs { get; set; }
	public string rankNum { get; set; }
}
