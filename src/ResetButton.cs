/*
 * Hooks a UI button to a confirmation popup whose Reset callback closes the database connection,
 * deletes the settings XML and the database file from persistent storage, then reloads the active
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResetButton : MonoBehaviour 
{
	private Button button;
	// Use this for initialization
	void Start () 
	{
		button = GetComponent<Button> ();
        button.onClick.AddListener (Click);
	}

	private void Click()
	{
		PopUpController.Show ("Alerta!", "Isto irá apaga todos os dados que voce inseriou e irá voltar o aplicativo para seu estado de fábrica. Tem certeza que deseja continuar?", "Não", null, "Sim", Reset);
	}

	private void Reset()
	{
		// The connection is closed before its file is deleted below.
		Connection.Close ();

        // Each delete ignores any exception, so a missing file does not stop the other delete or
        // the reload.
        try
        {
            System.IO.File.Delete(Application.persistentDataPath + "/" + "SectionSettingsCollection.xml");
        }catch(System.Exception)
        {
        }

        try
        {
            System.IO.File.Delete(Application.persistentDataPath + "/" + Connection.Instance.databaseName);
        }catch(System.Exception)
        {

        }


        // Reloading the active scene by build index restarts it without the deleted data.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
	}
}
