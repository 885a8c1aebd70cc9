using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Free coin screen for login days and online time; builds one FreeCellController per configured
/// reward.
/// </summary>
class FreeGoldController : BaseGameController
{
	[SerializeField]
	GameObject listDayUI;
	[SerializeField]
	GameObject listGioUI;
	[SerializeField]
	GameObject FreeCellInstance, _Canvas, _CoinGroup, To;

	/// <summary>
	/// Static so FreeCellController can spawn coin groups; Start sets them, and only the latest
	/// instance's values are kept.
	/// </summary>
	public static GameObject Canvas, CoinGroup;
	public static float scale;

	int maxDay, maxGIo;
	BaseGameController opener;
	protected override void Start()
	{
		opener = topController;
		base.Start();

		sendDataToSever(RequestDataModel.GetLoginInfo());
		sendDataToSever(RequestDataModel.GetOnlineInfo());

		scale = _Canvas.GetComponent<RectTransform>().localScale.x;
		_CoinGroup.GetComponent<CoinAnim>().to = To;
		CoinGroup = _CoinGroup;
		Canvas = _Canvas;
	}

	protected override void Update()
	{
		base.Update();

	}

	// the popup closed: replies go back to the controller that opened it
	void OnDestroy()
	{
		topController = opener;
	}

	/// <summary>
	/// The old cells are destroyed after the wait, just before the new ones are added, so a second
	/// refresh started meanwhile also destroys the first one's cells (the lock does not keep out a
	/// coroutine of the same thread). A cell counts as passed when its id is at most maxDay.
	/// </summary>
	private IEnumerator getListDay()
	{
		lock (listDayUI)
		{
			yield return new WaitForSeconds(0.1f);

			DestroyChildren(listDayUI);

			for (int i = 0; i < appConfig._listFreeDay.Count; i++)
			{
				FreeGoldModel freeGold = appConfig._listFreeDay[i];
				GameObject _frCell = Instantiate(FreeCellInstance);
				_frCell.transform.SetParent(listDayUI.transform);
				_frCell.GetComponent<FreeCellController>().SetData(freeGold, freeGold.id <= maxDay);
				_frCell.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}

	/// <summary>
	/// Same as getListDay, for online-time rewards against maxGIo.
	/// </summary>
	private IEnumerator getListGIoOnline()
	{
		lock (listGioUI)
		{
			yield return new WaitForSeconds(0.1f);

			DestroyChildren(listGioUI);

			for (int i = 0; i < appConfig._listFreeGio.Count; i++)
			{
				FreeGoldModel freeGold = appConfig._listFreeGio[i];
				GameObject _frCell = Instantiate(FreeCellInstance);
				_frCell.transform.SetParent(listGioUI.transform);
				_frCell.GetComponent<FreeCellController>().SetData(freeGold, freeGold.id <= maxGIo);
				_frCell.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}

	public void DestroyChildren(GameObject go)
	{
		List<GameObject> children = new List<GameObject>();
		foreach (Transform child in go.transform) children.Add(child.gameObject);

		for (int i = 0; i < children.Count; i++)
		{
			Destroy(children[i]);
		}
	}

	/// <summary>
	/// Keys: "0" is the type, "1" the result code (missing or 0 is ignored), "a" the list and "b"
	/// the highest id reached.
	/// </summary>
	public override void pasterDataResponse(IDictionary response)
	{
		base.pasterDataResponse(response);
		if (response["1"] == null)
		{
			return;
		}
		var resCode = Convert.ToInt32(response["1"].ToString());
		if (resCode == 0)
		{
			return;
		}
		int type = Convert.ToInt32(response["0"].ToString());

		switch (type)
		{
			case 65://free online
				// Parsing runs on a worker task. The coroutine is queued back to the main thread
				// because Unity objects can only be touched there.
				BeardedManStudios.Threading.Task.Run(() =>
				{
					var data = (IList)response["a"];
					maxGIo = int.Parse(response["b"].ToString());
					appConfig.CheckFreeAvai(data, appConfig._listFreeGio);
					UnityMainThreadDispatcher.Instance().Enqueue(() =>
					{
						StartCoroutine(getListGIoOnline());
					});
				}, 0);
				break;

			case 64://free day
				BeardedManStudios.Threading.Task.Run(() =>
				{
					var data = (IList)response["a"];
					maxDay = int.Parse(response["b"].ToString());
					appConfig.CheckFreeAvai(data, appConfig._listFreeDay);
					UnityMainThreadDispatcher.Instance().Enqueue(() =>
					{
						StartCoroutine(getListDay());
					});
				}, 0);
				break;
		}
	}
}
