/*
 * Keeps a single deck in a static instance. BuildDeck makes one card per Item under
 * Resources/Trashpile, and DrawCard removes and returns a card by index. Awake must run before
 * either static method.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deck : MonoBehaviour
{
    [Header("Cards")]
    public List<Card> _cards = new List<Card>();
    private static Deck inst;
    [SerializeField] private GameObject BlankCard;

    private void Awake()
    {
        // If another deck already exists,
        // then destroy this component to prevent duplicate decks.
        if (inst != null) {
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
        }
        else
        {
            inst = this;
            inst._cards = new List<Card>();
        }
    }

    void Update()
    {

    }

    public static void BuildDeck() 
    {
        // load all trash
        var Trash = Resources.LoadAll<Item>("Trashpile");

        foreach(var trashCan in Trash) 
        {
            Card card = Instantiate(inst.BlankCard).GetComponent<Card>();
            card.scriptableItem = trashCan;
            inst._cards.Add(card);
            Debug.Log("Added " + trashCan.itemName);
        }
    }

    public static Card DrawCard(int index)
    {
        Debug.Log(string.Format("Index:{0}, Count:{1}", index, inst._cards.Count)); 
        if (inst._cards.Count == 0)
        {
            return null;
        }
        // The index wraps around the count, so with 5 cards an index of 12 draws and removes card
        // 2.
        Card answer = inst._cards[(index % inst._cards.Count)];
        inst._cards.RemoveAt((index % inst._cards.Count));
        return answer;
    }

}
