using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class shows a PopUp to ask for user confirmation and, then, forwards the user to a social network page.
/// </summary>
public class SocialButton : MonoBehaviour
{
    public SocialNetwork socialNetwork;

    private Button button;
    public enum SocialNetwork {Facebook, Instagram, Twitter}

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(Click);
    }
    
    /// <summary>
    /// Nothing opens until the user confirms in the popup; OpenPage runs only on "Sim".
    /// </summary>
    public void Click()
    {
        PopUpController.Show("Alerta!", "Iso irá abrir uma página da internet e colocará o aplicativo em segundo plano. Deseja continuar?", "Sim", OpenPage, "Não");
    }
    
    private void OpenPage()
    {
        string prefix = string.Empty;

        switch (socialNetwork)
        {
            case SocialNetwork.Facebook:
                prefix = "facebook.com/";
                break;
            case SocialNetwork.Twitter:
                prefix = "twitter.com/";
                break;
            case SocialNetwork.Instagram:
                prefix = "instagram.com/";
                break;
        }

        // With no matching case the prefix stays empty, giving a host-only address built from the
        // handle alone.
        Application.OpenURL("http://" + prefix + "examplestudio");
    }
}
