/*
 * Project-wide layer and scene names, plus a frame count and a renderer reference that any code
 * may reassign.
 */
using UnityEngine;
using PathologicalGames;

public class ProjectConstant {

	public static int mDataFrameCount = 12;
	public const string mMAP_LAYERNAME = "Map";
	public const string mGROUND_LAYERNAME = "Ground";
	public const string mLINE_LAYERNAME = "Line";
	public const string mSceneSuiDaoDingPeng = "SHYHJX_dingpeng";
	public static MeshRenderer mEnvironmentDingPeng;
}
