using UnityEngine;

/// <summary>
/// One layout row of string IDs: a background, three foregrounds, three high/low roads and twenty
/// obstacles.
/// </summary>
public class ObstacleDebutData {

	public ushort ID; //ID
	public string backgroundID; //背景
	public string ForegroundID; //前景
	public string ForegroundID01; //前景01
	public string ForegroundID02; //前景02
	public string HighroadID; //高低道ID
	public string HighroadID01; //高低道ID01
	public string HighroadID02; //高低道ID02
	/// <summary>
	/// Twenty numbered obstacle slots. Lookups by name must use the two-digit spelling from 01 to
	/// 20.
	/// </summary>
	public string ObstacleID01; //障礙物ID01
	public string ObstacleID02; //障礙物ID02
	public string ObstacleID03; //障礙物ID03
	public string ObstacleID04; //障礙物ID04
	public string ObstacleID05; //障礙物ID05
	public string ObstacleID06; //障礙物ID06
	public string ObstacleID07; //障礙物ID07
	public string ObstacleID08; //障礙物ID08
	public string ObstacleID09; //障礙物ID09
	public string ObstacleID10; //障礙物ID10
	public string ObstacleID11; //障礙物ID11
	public string ObstacleID12; //障礙物ID12
	public string ObstacleID13; //障礙物ID13
	public string ObstacleID14; //障礙物ID14
	public string ObstacleID15; //障礙物ID15
	public string ObstacleID16; //障礙物ID16
	public string ObstacleID17; //障礙物ID17
	public string ObstacleID18; //障礙物ID18
	public string ObstacleID19; //障礙物ID19
	public string ObstacleID20; //障礙物ID20

}
