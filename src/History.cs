/*
 * Keeps a stack of game events for undo. Save pushes an event; Restore takes the newest, clears
 * the selection when a GameManager exists, sends each recorded table card back to its start
 * position and parent, closes and re-packs each pack card, then pops that event.
 */
using UnityEngine;
using System.Collections.Generic;

public class History : MonoBehaviour
{
    public List<GameEvent> story = new List<GameEvent>();
    public int StoriesCount;

    public GameObject table, pack, place;

    void Start()
    {

    }

    public void Save(GameEvent evt)
    {
        story.Add(evt);
        StoriesCount = story.Count;
    }

    public void Restore()
    {
        // Undo with no saved events does nothing.
        if (story.Count == 0) return;
        if (GameManager.instance)
        {
            GameManager.instance.UncheckSelected();
        }

        GameEvent evt = story[story.Count-1];             
        
        for (var i = 0; i < evt.TableCards.Count; i++)
        {
            CardState cState = evt.TableCards[i];
            CardInformation cInfo = cState.Card;
            // Restored table cards lose their target mark.
            cInfo.IsTarget = false;
            cInfo.GetComponent<CardBeautyMove>().Move(cState.StartPosition, 10);
            cInfo.transform.SetParent(cState.Parent);
        }

        for (var i = evt.PackCards.Count - 1; i >= 0; i--) // the top card last, so it is the top again
        {
            CardState cState = evt.PackCards[i];
            CardInformation cInfo = cState.Card;
            cInfo.GetComponent<CardClosed>().Close();
            cInfo.IsPack = true;
            cInfo.GetComponent<CardBeautyMove>().Move(cState.StartPosition, 10);
            cInfo.transform.SetParent(cState.Parent);
        }
        story.RemoveAt(story.Count - 1);
        // StoriesCount always mirrors the list size after Save or Restore.
        StoriesCount = story.Count;
    }
}
