/*
 * Fills one row of the user ranking list from a server record, writing the owner name, points and
 * rank into three TextUnit components.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ranking
{
public class UserRankingRow : MonoBehaviour {
	[SerializeField]
	private GameObject _name;
	[SerializeField]
	private GameObject _fan_point;
	[SerializeField]
	private GameObject _ranking_no;
	
	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
	
	public void SetData(Dictionary<string,object> row_data)
	{
		string fan_point = row_data["fan_point"].ToString();
		string ranking_no = row_data["ranking_no"].ToString();
		
		string owner_name;
		// A null owner name is shown as "-".
		if(row_data["owner_name"] != null){
			owner_name = row_data["owner_name"].ToString();
		}
		else{
			owner_name = "-";
		}
		
		// Rank "0" means unranked and shows "-". Other ranks and the points are parsed as long and
		// comma-formatted, so non-numeric text throws FormatException.
		if(ranking_no == "0"){
			ranking_no = "-";
		}
		else{
			ranking_no = Common.GetValueCommaStr (long.Parse(ranking_no));
		}
		
		fan_point =Common.GetValueCommaStr (long.Parse(fan_point));
		
		_name.GetComponent<TextUnit> ().SetText (owner_name);
		_fan_point.GetComponent<TextUnit> ().SetText (fan_point);		
		_ranking_no.GetComponent<TextUnit> ().SetText (ranking_no);
	}
}
}
