using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is responsible for managing the donate button objects of the same screen.
/// It calls the PopUpController if it manages the Personalized Donate Button,
/// or calls the IAP class for others.
/// </summary>
public class DonateButton : MonoBehaviour
{
    public DonateType DonateType;

    private Button button;

    void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            Click();
        });
    }

    private void Click()
    {
        // Only the Personalized type leaves the app; every other value is cast to int and passed
        // to IAP, so enum values must match what DoDonate expects.
        if (DonateType == DonateType.Personalized)
        {
            PopUpController.Show("Alerta!", "Para fazer uma doação personalizada, nós precisaremos te redirecionar para o site Paypal, e, para isso, o aplicativo será colocado em segundo plano. Deseja continuar?", "Sim", OpenPaypal, "Não");
        }
        else
        {
            IAP.DoDonate((int)DonateType);
        }
    }

    private void OpenPaypal()
    {
        Application.OpenURL("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_HOSTED_BUTTON_ID");
    }
}
