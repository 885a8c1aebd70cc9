/*
 * Shows one reward cell: its title, its amount as "X n", and the claimed markers Done and Status.
 * A click on a claimable cell plays a coin animation and asks the server for the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCellController : MonoBehaviour
{

    [SerializeField]
    private Text Title;

    [SerializeField]
    private Text Money;

    [SerializeField]
    private GameObject Done;

    [SerializeField]
    private GameObject Status;

    FreeGoldModel _data;


    public void SetData(FreeGoldModel data, bool isDone)
    {
        _data = data;
        Title.text = data.name;
        Money.text = "X " + data.money.ToString();
        // Done follows data.isOn. A cell that is already passed (isDone) and not claimable shows
        // both Done and Status.
        Done.SetActive(data.isOn);
        if (isDone && !data.isOn)
        {
            Done.SetActive(true);
            Status.SetActive(true);
        }
    }
    public void onclick()
    {
        // Only a claimable cell reacts. isOn is cleared before the request is sent, so further
        // clicks on the same cell do nothing.
        if (_data.isOn)
        {
            Debug.Log(_data.isOn.ToString());
            _data.isOn = false;
            Done.SetActive(true);
            Status.SetActive(true);
            float scale = FreeGoldController.scale;
            // The coin group starts offset (30, 70) from the cell, scaled by the canvas scale.
            GameObject groupCoin = Instantiate(FreeGoldController.CoinGroup, transform.position + new Vector3(30 * scale, 70 * scale, 0), Quaternion.identity);
            groupCoin.transform.SetParent(FreeGoldController.Canvas.transform);
            // Reparenting keeps the world scale, so the local scale is set back to one under the
            // canvas.
            groupCoin.transform.localScale = Vector3.one;

            CoinAnim _coinAnimScript = groupCoin.GetComponent<CoinAnim>();
            _coinAnimScript.StartInit(scale);
            _coinAnimScript.from = transform.gameObject;
            _coinAnimScript.ShowCoins_2_();
            UDPConnection.getInstance().sendRequest(RequestDataModel.GetFreeMoney(_data.id, _data.Type));
        }

    }

}
