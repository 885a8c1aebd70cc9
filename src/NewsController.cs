/*
 * Keeps the news list that arrives in protocol 92 replies and rebuilds one row per item under
 * listNew. Clicking a row opens a single detail popup for that item. Protocol 91 replies are
 * passed on to that popup, if one is open.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class NewsController : MonoBehaviour {
	[SerializeField] private GameObject listNew;
	[SerializeField] private GameObject itemNewsTemd;
	private List<NewsModel> arrNewsModel = new List<NewsModel>();

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Each 92 reply replaces the list in arrNewsModel.
	/// </summary>
	public void PasterDataRespone(System.Collections.IDictionary response){
		// A reply is handled only when key "1" is present and its code is not 0.
		if(response["1"] == null){
			return;
		}
		string protocolFunctionId = response["0"].ToString();
		int errorId = System.Convert.ToInt32(response["1"].ToString());
		if(errorId == 0){
			return;
		}
		switch (Int32.Parse(protocolFunctionId)){
		case 92:
			// Key "c" holds a list of dictionaries, each parsed into a NewsModel. The model list
			// is rebuilt here, and the rows are rebuilt later on the main thread.
			System.Collections.IList listNews = (System.Collections.IList)response["c"];
			arrNewsModel.Clear();
			for (int i = 0; i < listNews.Count; i++)
			{
				NewsModel news = new NewsModel();
				news.pasterData((System.Collections.IDictionary)listNews[i]);
				arrNewsModel.Add(news);
			}
			UnityMainThreadDispatcher.Instance().Enqueue( () =>
			                                              {
				StartCoroutine(UpdateListNewsUI());
			}
			);
			break;

		case 91:
			if(popupDetail != null){
				popupDetail.GetComponent<NewsDetailController>().PasterDataRespone(response);
			}
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// The open detail popup, if any. selectNewsDetail destroys the previous one, so at most one
	/// exists.
	/// </summary>
	private GameObject popupDetail;
	/// <summary>
	/// Waits one frame, then removes the old rows and adds one row per model. Each row's button is
	/// named with its index, for example "2" for the third row.
	/// </summary>
	IEnumerator UpdateListNewsUI(){
		yield  return true;
		foreach (Transform child in listNew.transform) {
			GameObject.Destroy(child.gameObject);
		}
		for (int i = 0; i < arrNewsModel.Count; i++) {
			GameObject cellNews = Instantiate(itemNewsTemd);
			cellNews.transform.SetParent(listNew.transform);
			cellNews.transform.localScale = new Vector3(1,1,1);
			cellNews.GetComponent<NewsItemController>().SetNewsData(arrNewsModel[i]);
			cellNews.GetComponent<UnityEngine.UI.Button>().onClick.AddListener( () =>
			                                                                    {selectNewsDetail(); }); 
			cellNews.GetComponent<UnityEngine.UI.Button>().name = i.ToString();
		}
	}
	private void selectNewsDetail(){
		// The clicked row is found as the selected object from the event system. Its name is the
		// index set in UpdateListNewsUI.
		MPHelper.DebugLog("selectNewsDetail "+UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		if(popupDetail!=null){
			Destroy(popupDetail);
		}
		GameObject prefab = Resources.Load("UI/PopupDetailNews") as GameObject;
		popupDetail = Instantiate(prefab);
		popupDetail.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
		// The selected row's name gives the index into arrNewsModel. For example, "2" opens
		// arrNewsModel[2].
		popupDetail.GetComponent<NewsDetailController>().SetNewsDetail(arrNewsModel[ Int16.Parse( UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name)]);
	}
}
