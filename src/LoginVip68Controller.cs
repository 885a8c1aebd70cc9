/*
 * Login and registration form. Both actions check that the user name is 5 to 32 characters and the
 * password 6 to 32, and show a notification and stop on the first failure. Otherwise they show a
 * loading indicator and send a sync request, with flag 1 for login and 0 for registration.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginVip68Controller : MonoBehaviour
{
    [SerializeField]
    private InputField txtUserName;

    [SerializeField]
    private InputField txtPass;

    [SerializeField]
    private InputField txtRepass;

    // Use this for initialization
    void Start()
    {

    }

    public void LoginAction()
    {
        // Length counts UTF-16 characters, so the limits are on characters, not bytes.
        if (txtUserName.text.Length < 5 || txtUserName.text.Length > 32)
        {
            BaseGameController.topController.showNotificationmsg("Tên đăng nhập phải bao gồm từ 5 đến 32 ký tự.");
            return;
        }
        if (txtPass.text.Length < 6 || txtPass.text.Length > 32)
        {
            BaseGameController.topController.showNotificationmsg("Mật khẩu phải bao gồm từ 6 đến 32 ký tự.");
            return;
        }
        BaseGameController.topController.showProgressLoading("loading...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.SyncUSerSolrenex(txtUserName.text, txtPass.text, 1));
    }

    public void registerAction()
    {
        if (txtUserName.text.Length < 5 || txtUserName.text.Length > 32)
        {
            BaseGameController.topController.showNotificationmsg("Tên đăng nhập phải bao gồm từ 5 đến 32 ký tự.");
            return;
        }
        if (txtPass.text.Length < 6 || txtPass.text.Length > 32)
        {
            BaseGameController.topController.showNotificationmsg("Mật khẩu phải bao gồm từ 6 đến 32 ký tự.");
            return;
        }

        // The repeat check runs only when the field is assigned; a form without it registers
        // without confirmation.
        if (txtRepass != null && txtPass.text != txtRepass.text)
        {
            BaseGameController.topController.showNotificationmsg("Nhập lại mật khẩu không đúng.");
            return;
        }

        BaseGameController.topController.showProgressLoading("loading...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.SyncUSerSolrenex(txtUserName.text, txtPass.text, 0));
    }
}
