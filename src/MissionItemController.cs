/*
 * Fills one mission row. UpdateData sets the ID, title and formatted reward, then styles the row
 * by status: 0 is unfinished, 1 is finished with the new icon shown, and 2 is already claimed. Any
 * other code leaves the status text, sprite and icon unchanged. UpdateMission only switches
 * between the finished and unfinished looks.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionItemController : MonoBehaviour {

    [SerializeField]
    public Text MissionID;

    [SerializeField]
    public Text MissionTitle;

    [SerializeField]
    public Text MissionStatus;

    [SerializeField]
    public Text MissionMoney;

    [SerializeField]
    public GameObject IconNew;

    [SerializeField]
    public GameObject BtnFinish;

    public void UpdateData(MissionModel missionData)
    {
        MissionID.text = "NV " + missionData.Id;
        MissionTitle.text = missionData.Content ;
        MissionMoney.text = MPHelper.FormatMoney(missionData.Money);
        if (missionData.Status == 0)
        {
            MissionStatus.text = "Chưa xong";
            IconNew.SetActive(false);
        }
        else if(missionData.Status==1)
        {
            MissionStatus.text = "Hoàn Thành" ;
            // Finished and claimed rows both switch the button to the green sprite; unfinished
            // rows keep the button's current sprite.
            Sprite s = Resources.Load<Sprite>("Image/Mission/btn_round_green");
            BtnFinish.GetComponent<Image>().sprite = s;

            IconNew.SetActive(true);
        }
        else if(missionData.Status == 2)
        {
            Sprite s = Resources.Load<Sprite>("Image/Mission/btn_round_green");
            BtnFinish.GetComponent<Image>().sprite = s;
            MissionStatus.text = "Đã nhận";
            IconNew.SetActive(false);
        }
    }

    public void UpdateMission(bool finish)
    {
        if (finish)
        {
            MissionStatus.text = "Hoàn Thành";
            Sprite s = Resources.Load<Sprite>("Image/Mission/btn_round_green");
            BtnFinish.GetComponent<Image>().sprite = s;
            IconNew.SetActive(false);
        }
        else
        {
            MissionStatus.text = "Chưa xong";
            // In this method the unfinished state shows the new icon, while UpdateData hides it.
            IconNew.SetActive(true);
        }
    }

}
