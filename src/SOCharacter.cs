/*
 * Holds a character's display name and model as a reusable asset.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharacter", menuName = "Scriptable Objects/Character")]
public class SOCharacter : ScriptableObject
{
    public string characterName;
    public GameObject characterModel;
}
