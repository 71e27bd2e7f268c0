using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player and rival names: the name typed in the menu, or a random one from Resources/Names.
/// The names load in Awake, since GameManager.Start asks for rivals' names.
/// </summary>
public class nameScript : MonoBehaviour
{
    public InputField nameField;
    private string[] names;

    void Awake()
    {
        names = (Resources.Load("Names") as TextAsset).text.Split(new char[] { '\n' });
    }

    public void setPlayerName()
    {
        PlayerPrefs.SetString("playerName", nameField.text == string.Empty ? getRandomName(true) : nameField.text);
    }

    public string getPlayerName()
    {
        return PlayerPrefs.GetString("playerName", string.Empty);
    }

    public string getRandomName(bool forPlayer)
    {
        return names[Random.Range(0, names.Length)];
    }
}
