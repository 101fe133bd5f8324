using UnityEngine;
using System.Collections;
using PathologicalGames;
using System;
using System.Collections.Generic;

/// @using \page 线对象
/// @details 文件: Scripts/GameObject/LineTool/Line.cs \n
public class Line : MHGameObject {

	#region 变量

	PathologicalGames.SpawnPool _spawnPool;

	const string mPOOL_NAME = "Line";//Prefab
	const string mPRESS_LINE_NAME = "Line_Press";//Prefab
	const int mINIT_PRESS_LINE_COUNT = 10;
	const string mWARNING_LINT_NAME = "Line_Obj";//Prefab
	const int mWARNING_LINT_COUNT = 6;
	const int mLINE_POSITION_COUNT = 2;
	const float mLINE_Y_OFFSET = 0.15f;
	const float mSPAWN_INTERVAL = 0.2f;//创建间隔
	const float mTWINKLE_TIMER = 0.5f;
	const float mTWINKLE_INTERVAL = 1f;//闪烁速度
	#endregion


	/// <summary>
	/// Starts this instance.
	/// </summary>
	public void start()
	{
		StartCoroutine (creatSpawnPool (new string[]{mPRESS_LINE_NAME,mWARNING_LINT_NAME},new int[]{mINIT_PRESS_LINE_COUNT,mWARNING_LINT_COUNT}));
	}

	#region 创建删除

	/// <summary>
	/// Creats the spawn pool.
	/// </summary>
	/// <returns>The spawn pool.</returns>
	/// <param name="_preName">Pre name.</param>
	public IEnumerator creatSpawnPool(string[] _preName,int[] _preCount)
	{
		// Runs only if no pool named Line exists yet; otherwise _spawnPool is not assigned here.
		if (!PathologicalGames.PoolManager.Pools.ContainsKey (mPOOL_NAME)) {
			_spawnPool = PathologicalGames.PoolManager.Pools.Create (mPOOL_NAME);

			//设置
			_spawnPool.group.parent = transform;

			transform.name = mPOOL_NAME;

			_spawnPool.group.gameObject.layer = LayerMask.NameToLayer("3D");
			_spawnPool.group.localPosition = Vector3.zero;
			_spawnPool.group.localRotation = Quaternion.identity;

			// _preCount is read in step with _preName and must be at least as long.
			for(int i = 0;i < _preName.Length;i++)
			{
				PrefabPool mPrefabPool = creatPool(_preName[i],_preCount[i]);

				_spawnPool._perPrefabPoolOptions.Add (mPrefabPool);
				_spawnPool.CreatePrefabPool (mPrefabPool);

				// Prefab pools are registered one per 0.2 s, so the second is ready a little after
				// the first.
				yield return new WaitForSeconds(mSPAWN_INTERVAL);
			}
		}
	}

	/// <summary>
	/// Creats the prefab pool.
	/// </summary>
	/// <returns>The prefab pool.</returns>
	/// <param name="_preName">Pre name.</param>
	/// <param name="_count">Count.</param>
	public PrefabPool creatPool(string _preName,int _count)
	{
		// With limitInstances and limitFIFO, spawning beyond _count reuses the oldest live
		// instance instead of adding one, so a batch larger than the count shares objects.
		PrefabPool mPrefabPool = new PrefabPool(Resources.Load<Transform>("3D/Line/"+_preName))
		{
			preloadAmount  = _count,
			cullDespawned  = false,
			cullAbove      = 0,
			cullDelay      = 1,
			limitInstances = true,
			limitAmount    = _count,
			limitFIFO      = true
		};
		mPrefabPool.inspectorInstanceConstructor();
		Resources.UnloadUnusedAssets();

		return mPrefabPool;
	}
	#endregion

	#region 功能
	/// <summary>
	/// Draws the press line.
	/// </summary>
	public void drawPressLine(string _json)
	{
		Hashtable mLineTable = MHTool.jsonDecode (_json) as Hashtable;

		// Press lines blink and show no text; distance lines stay solid and show length text.
		drawLine (mLineTable, mPRESS_LINE_NAME, true,false);
	}

	public void drawDisLine(string _json)
	{
		Hashtable mLineTable = MHTool.jsonDecode (_json) as Hashtable;

		drawLine (mLineTable, mPRESS_LINE_NAME, false, true);
	}

	public void drawVehicleTail(string _json)
	{

	}

	/// <summary>
	/// Draws the warning point.
	/// </summary>
	public void drawWarningPoint(string _json)
	{
		Hashtable mPointTable = MHTool.jsonDecode (_json) as Hashtable;

		drawWarningPoint (mPointTable,mWARNING_LINT_NAME);
	}

	/// <summary>
	/// Draws the line.
	/// </summary>
	/// <param name="_table">Table.</param>
	/// <param name="_preName">Pre name.</param>
	public void drawLine(Hashtable _table ,string _preName ,bool _isTwinkle , bool _isText)
	{
		//set
		ArrayList  mArray = _table ["lines"] as ArrayList;

		if (mArray != null) {
			
			// mGams stays null so the spawner fills only line renderers.
			LineRenderer[] mLines = new LineRenderer[mArray.Count];
			Transform[] mGams = null;
			// The lifetime of the whole batch comes only from field 5 of the last entry, so lines
			// needs at least one entry.
			string[] mLinesMsg = new string[mArray.Count];

			spawner (_preName, ref mLines, ref mGams);

			for (int i = 0; i < mArray.Count; i++) {
				// Each lineinfo entry is comma separated: fields 1,2 are start x,z; 3,4 are end
				// x,z; 5 is the lifetime; 6 is the label; 7 is the colour index; 8 is the width.
				// Field 0 is not read.
				mLinesMsg [i] = (mArray [i] as Hashtable) ["lineinfo"].ToString ();

				mLines [i].positionCount = mLINE_POSITION_COUNT;
				mLines [i].widthMultiplier = float.Parse (mLinesMsg [i].Split (',') [8]);
				mLines [i].material.color = SetColor (int.Parse (mLinesMsg [i].Split (',') [7]));

				//set position
				mLines [i].SetPositions (new Vector3[]{ splicingVector3 (mLinesMsg [i].Split (','), 1, 2, mLINE_Y_OFFSET), splicingVector3 (mLinesMsg [i].Split (','), 3, 4, mLINE_Y_OFFSET) });

				//set  Text
				if (_isText) {
					
					setLineDis (splicingVector3 (mLinesMsg [i].Split (','), 1, 2, mLINE_Y_OFFSET), splicingVector3 (mLinesMsg [i].Split (','), 3, 4, mLINE_Y_OFFSET), mLines [i], mLinesMsg [i].Split (',') [6]);
				}
			}
			//闪烁
			StartCoroutine (twinkleLine (float.Parse (mLinesMsg [mLinesMsg.Length - 1].Split (',') [5]), mLines, mGams, _isTwinkle));//闪烁
		}
	}

	/// <summary>
	/// Draws the warning point.
	/// </summary>
	/// <param name="_table">Table.</param>
	/// <param name="_preName">Pre name.</param>
	public void drawWarningPoint(Hashtable _table ,string _preName)
	{
		//set
		ArrayList  mArray = _table ["point"] as ArrayList;

		if (mArray != null) {

			LineRenderer[] mLines = null;
			Transform[] mGams = new Transform[mArray.Count];
			string[] mPointdMsg = new string[mArray.Count];

			spawner (_preName,ref mLines,ref mGams);

			for (int i = 0; i < mArray.Count; i++) {
				// pointinfo fields: 1,2 are x,z; 3 is height above ground; 4 is seconds shown,
				// taken only from the last entry.
				mPointdMsg [i] = (mArray [i] as Hashtable) ["pointinfo"].ToString ();

				//set position
				mGams[i].position = splicingVector3 (mPointdMsg [i].Split (','), 1, 2,float.Parse (mPointdMsg [i].Split (',') [3]));
			}
			//闪烁
			StartCoroutine (twinkleLine (float.Parse (mPointdMsg [mPointdMsg.Length - 1].Split (',') [4]),  mLines, mGams,false));//闪烁
		}
	}

	/// <summary>
	/// Twinkles the line.
	/// </summary>
	/// <returns>The line.</returns>
	/// <param name="_twinkleTimer">Twinkle timer.</param>
	/// <param name="_twinkleLine">Twinkle line.</param>
	/// <param name="_twinkleGam">Twinkle gam.</param>
	private IEnumerator twinkleLine(float _twinkleTimer,LineRenderer[] _twinkleLine,Transform[] _twinkleGam,bool _isTwinkle)
	{
		// With twinkle, the timer counts 1 s on/off cycles, so 3 blinks for 3 s and 2.5 still runs
		// three cycles. Without twinkle it is a plain wait in seconds. Both paths end by
		// despawning everything passed in.
		if (_isTwinkle) {
			//闪烁
			while (_twinkleTimer > 0) {
				foreach(LineRenderer index in _twinkleLine)
				{
					index.enabled = true;
				}
				yield return new WaitForSeconds (mTWINKLE_TIMER);

				foreach(LineRenderer index in _twinkleLine)
				{
					index.enabled = false;
				}
				yield return new WaitForSeconds (mTWINKLE_TIMER);

				_twinkleTimer--;
			}
		} else {
			yield return new WaitForSeconds(_twinkleTimer);
		}
		//DeSpawner
		deSpawner (_twinkleLine,_twinkleGam);
	}

	/// <summary>
	/// Sets the position of the line dis.
	/// </summary>
	/// <param name="_startPos">Start position.</param>
	/// <param name="_endPos">End position.</param>
	/// <param name="_line">Line.</param>
	/// <param name="_str">String.</param>
	public void setLineDis(Vector3 _startPos,Vector3 _endPos, LineRenderer _line, string _str)
	{
		// For start (0,0,0), end (3,0,4) and label L, the distance is 5 and the text reads
		// "L:5.00m". It sits at (1.5,0,2), and direction x 0.6 rounds to 1, so yaw is -90. Only a
		// mostly -x direction gets yaw 0.
		Vector3 mVectorPos = (_endPos - _startPos).normalized;
		float mFloatDis = Vector3.Distance (_startPos, _endPos);
		_line.GetComponent<TextMesh> ().text = _str+":"+string.Format("{0:F}",mFloatDis)+"m";
		_line.transform.position = mVectorPos * (mFloatDis / 2) + _startPos;
		_line.transform.localRotation = Quaternion.Euler (0, Mathf.Round(mVectorPos.x)==-1?0:-90, 0);
	}

	/// <summary>
	/// Sets the color.
	/// </summary>
	/// <returns>The color.</returns>
	/// <param name="_index">Index.</param>
	public Color SetColor(int _index)
	{
		// Any index outside the three listed values falls back to red.
		Color mColor = Color.red;

		switch(_index)
		{
			case  (int)MHLineColor.RED:
				mColor = Color.red;
			break;
			case  (int)MHLineColor.GREED:
				mColor = Color.green;
			break;
			case  (int)MHLineColor.BLUE:
				mColor = Color.blue;
			break;
		}
		return mColor;
	}

	/// <summary>
	/// Spawns the specified prefab into _spawnerLine and _spawnerGam.
	/// </summary>
	/// <param name="_preName">Pre name.</param>
	/// <param name="_spawnerLine">_spawner line.</param>
	/// <param name="_spawnerGam">_spawner gam.</param>
	public void spawner(string _preName,ref LineRenderer[] _spawnerLine,ref Transform[] _spawnerGam)
	{
		// Arrays must be pre-sized by the caller. A null array is skipped, and each slot gets its
		// own spawned instance of the same prefab.
		if (_spawnerLine != null) {

			for (int i = 0; i < _spawnerLine.Length; i++) {
				_spawnerLine[i] = _spawnPool.Spawn (_preName).GetComponent<LineRenderer> ();
			}
		}

		if (_spawnerGam != null) {
			for (int i = 0; i < _spawnerGam.Length; i++) {
				_spawnerGam[i] = _spawnPool.Spawn (_preName);
			}
		}
	}

	/// <summary>
	/// Despawner the specified _despawnerLine and _despawnerGam.
	/// </summary>
	/// <param name="_despawnerLine">_despawner line.</param>
	/// <param name="_despawnerGam">_despawner gam.</param>
	public void deSpawner(LineRenderer[] _despawnerLine ,Transform[] _despawnerGam)
	{
		if (_despawnerLine != null) {
			for (int i = 0; i < _despawnerLine.Length; i++) {
				_spawnPool.Despawn (_despawnerLine[i].transform);
			}
		}

		if (_despawnerGam != null) {
			for (int i = 0; i < _despawnerGam.Length; i++) {
				_spawnPool.Despawn (_despawnerGam[i]);
			}
		}
	}
	#endregion

	#region 处理
	public Vector3 splicingVector3(string[] _str,int _index_X,int _index_Z ,float _offsetY)
	{
		Vector3 mVector = new Vector3 (float.Parse(_str[_index_X]), 0, float.Parse(_str[_index_Z]));
		
		return getRoadRaycastPoint (mVector, _offsetY);
	}

	/// <summary>
	/// Gets the road raycast point.
	/// </summary>
	/// <returns>The road raycast point.</returns>
	/// <param name="_pos">Position.</param>
	/// <param name="_offsetY">Offset y.</param>
	private Vector3 getRoadRaycastPoint(Vector3 _pos,float _offsetY)
	{
		
		Vector3 mPos = _pos;

		// The ray starts 5 units above the given height and reaches 100 units down against the
		// Ground layer only. On a miss the original height is kept, and the offset is added either
		// way.
		_pos.y += 5f;
		RaycastHit mRaycast;
		if (Physics.Raycast(_pos, Vector3.down, out mRaycast,100,1<<LayerMask.NameToLayer(ProjectConstant.mGROUND_LAYERNAME))) {
			mPos = mRaycast.point;
		}
		mPos.y += _offsetY;

		return mPos;
	}
	#endregion

	public void releaseRes()
	{
		_spawnPool.DespawnAll ();
		Resources.UnloadUnusedAssets ();
	}

}
