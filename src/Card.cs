using UnityEngine;
using FishNet.Object;
using FishNet.Connection;

public class Card : NetworkBehaviour
{
    /// <summary>
    /// The Item asset this card stands for, set by Deck.BuildDeck.
    /// </summary>
    public Item scriptableItem;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
