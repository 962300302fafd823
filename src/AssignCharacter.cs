/*
 * Places the chosen character model on a player's head at scene start. It reads the name saved
 * under that player's PlayerPrefs key and instantiates the matching SOCharacter model under
 * headPosition.
 */
using UnityEngine;
using UnityEngine.UI;

public class AssignCharacter : MonoBehaviour
{
    [Header("Character Selection")]
    [SerializeField] private SOCharacter[] characters;
    [Header("Character Placement")]
    [SerializeField] private GameObject headPosition;
    [Header("Player To Apply")]
    [Range(1, 4)]
    [SerializeField] public int playerID;
    private string characterKey;

    void Start()
    {
        GameObject character = null;
        characterKey = "Character P" + playerID;
        string newCharacter = PlayerPrefs.GetString(characterKey);

        // Each matching entry is instantiated, so duplicate names give several models. If nothing
        // matches, character stays null and the warning below is logged.
        foreach (SOCharacter soCharacter in characters)
            if (soCharacter.characterName == newCharacter)
                character = Instantiate(soCharacter.characterModel, headPosition.transform);

        if (character != null) character.transform.SetParent(headPosition.transform); // definir como child de la cabeza
        else Debug.LogWarning("No character for Player " + playerID + "!");
    }
}
