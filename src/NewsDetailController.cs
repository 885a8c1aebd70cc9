/*
 * Shows one news item's title and content in a popup. When the model has no content yet, the
 * content is requested over HTTP. The matching protocol 91 reply, passed on by NewsController,
 * fills it in.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewsDetailController : MonoBehaviour {
	[SerializeField] private Text lblTitle;
	[SerializeField] private Text lblContent;

	private NewsModel newsDetail; 
	public void SetNewsDetail(NewsModel _newsDetail){
		newsDetail = _newsDetail;
		lblTitle.text = newsDetail.title;
		// Empty content means it was not loaded yet. A loading indicator is shown and the detail
		// request runs as a coroutine on this object.
		if(newsDetail.content.Length > 0){
			lblContent.text = newsDetail.content;
		}else{
			BaseGameController.topController.showProgressLoading("loading...");
            StartCoroutine(BaseGameController.topController.WaitForHttpRequest(RequestDataModel.GetDetailNews(newsDetail.idNews)));
		}

	}
	/// <summary>
	/// Handles only replies with key "1" present and a nonzero code. For 91, content in key "b" is
	/// stored back on the model, so reopening the item shows it without another request.
	/// </summary>
	public void PasterDataRespone(System.Collections.IDictionary response){
		if(response["1"] == null){
			return;
		}
		string protocolFunctionId = response["0"].ToString();
		int errorId = System.Convert.ToInt32(response["1"].ToString());
		if(errorId == 0){
			return;
		}
		switch (Int32.Parse(protocolFunctionId)){
		case 91:
			if(response["b"]!=null){
				string content = response["b"].ToString();
				UnityMainThreadDispatcher.Instance().Enqueue( () =>
				                                            {
					newsDetail.content = content;
					lblContent.text = newsDetail.content;
				});
			}
			break;
		default:
			break;
		}
	}
}
