/*
 * Data for scripted conversations: a Dialogue asset, created from the editor's asset menu, holds a
 * list of entries, each pairing a speaker from a fixed enum with one multi-line text line.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DialogueCharacter
{
    public Person person;
    public enum Person
    {
        Aika,
        MotherIrena,
        Lada,
        Vidana,
        Friedrich,
        Postman,
        Unknown,
        FriedrichLeshij,
        Mavka,
        Leshy
    }
    [TextArea(3, 10)]
    public string line;
}

[CreateAssetMenu(fileName = "Dialogue", menuName = "Scriptable Objects/Dialogue")]
[System.Serializable]
public class Dialogue : ScriptableObject
{
    public List<DialogueCharacter> dialogueCharacters = new List<DialogueCharacter>();
}
