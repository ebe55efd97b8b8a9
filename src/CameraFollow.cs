using UnityEngine;

/// <summary>
/// Sets the main camera's width-to-height ratio to scalesize and sets the labels of the dialog.
/// Escape shows or hides action, and showQuitDialog quits the application only if the player
/// answers yes.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public GameObject action;
    private bool checkPlay = false;

	public float scalesize = 1.6666666f;
    void Start()
    {
		Camera.main.aspect = scalesize;
        DialogManager.Instance.SetLabel("YES", "NO", "NO");
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && action != null)
        {
            // A missing action reference turns Escape into a no-op.
            if (action.activeSelf)
            {
                action.SetActive(false);
            }
            else
            {
                action.SetActive(true);
            }
        }
    }

    public void showQuitDialog()
    {
        DialogManager.Instance.ShowSelectDialog("Exit", "Do you want to quit the game?", result =>
            {
                if (result)
                {
                    Application.Quit();
                }
            });
    }
}
