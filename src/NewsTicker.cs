using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls news labels leftwards and recycles each one to the end of the line with fresh text once
/// it leaves.
/// </summary>
public class NewsTicker : MonoBehaviour
{
    public enum NewsAct
    {
        Act1,
        Act2,
        Act3
    }

    public List<UILabel> NewsLabels;
    public float Speed;

    Vector3 _newPos;

    int _curNewsIndex;
    int _lastNewsIndex;

    UILabel _curNewsItem;

    NewsAct _act;
    int _curActMessageQty;

    List<int> _remainingNewsItems = new List<int>();
    int _act1MessageQty = -1;
    int _act2MessageQty = -1;
    int _act3MessageQty = -1;

    public void LoadNewsTicker(XCOMGame gameState)
    {
        if (gameState == null)
        {
            return;
        }
        
        // Message counts are read once per ticker; -1 marks them as not yet counted.
        if(_act1MessageQty < 0 || _act2MessageQty < 0 || _act3MessageQty < 0)
            DetermineMsgQty();

        _curNewsIndex = -1;
        _lastNewsIndex = -1;
        // Rounds 1 and 2 use act 1 news, rounds 3 and 4 act 2, and later rounds act 3.
        if (gameState.RoundNumber <= 2)
        {
            _act = NewsAct.Act1;
            _curActMessageQty = _act1MessageQty;
        }
        else if (gameState.RoundNumber <= 4)
        {
            _act = NewsAct.Act2;
            _curActMessageQty = _act2MessageQty;
        }
        else
        {
            _act = NewsAct.Act3;
            _curActMessageQty = _act3MessageQty;
        }

        GenerateNewsIndicesForRound();

        int curX = 0;
        for (int i = 0; i < NewsLabels.Count; ++i)
        {
            _curNewsItem = NewsLabels[i];
            _curNewsItem.text = GetNextNewsItem();
            _newPos = _curNewsItem.transform.localPosition;
            // Each label's x is its right edge; with widths 100 and 150 the labels sit at 100 and
            // 250.
            _newPos.x = curX + _curNewsItem.width;
            _curNewsItem.transform.localPosition = _newPos;
            curX += _curNewsItem.width;
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < NewsLabels.Count; ++i)
        {
            _curNewsItem = NewsLabels[i];
            _newPos = _curNewsItem.transform.localPosition;
            _newPos.x -= Speed * Time.deltaTime;

            // -- Only the first item can exit
            if (i == 0 && _newPos.x <= 0)
            {
                // -- First remove the first item that has now exited the scene
                NewsLabels.Remove(_curNewsItem);

                // -- Get new text
                _curNewsItem.text = GetNextNewsItem();

                // -- Set new x pos at the end of the item list
                _newPos.x = NewsLabels[NewsLabels.Count - 1].transform.localPosition.x + _curNewsItem.width;

                // -- Add the item back to the end of the list
                NewsLabels.Add(_curNewsItem);

                // -- Decrement i - we just removed an item from the list
                --i;
            }

            // -- Set back local position
            _curNewsItem.transform.localPosition = _newPos;
        }
    }

    string GetNextNewsItem()
    {
        ++_curNewsIndex;
        // -- Generate a new list of shuffled indices if we are at the end of the list
        if (_curNewsIndex >= _remainingNewsItems.Count)
        {
            GenerateNewsIndicesForRound();
            _curNewsIndex = 0;
        }

        // Remembered so the next shuffle can skip it.
        _lastNewsIndex = _remainingNewsItems[_curNewsIndex];

        return string.Format(" - {0}", Localization.Get(string.Format("Newsticker_{0}_Message{1}", _act, _remainingNewsItems[_curNewsIndex]))).ToUpper();
    }

    /// <summary>
    /// Builds a shuffled list of every message index in the act, less the one just shown unless it
    /// is the only one; with 5 messages and 2 last shown it holds 0, 1, 3 and 4.
    /// </summary>
    void GenerateNewsIndicesForRound()
    {
        _remainingNewsItems.Clear();
        for (int i = 0; i < _curActMessageQty; ++i)
        {
            // -- Make sure the same news item isnt called 2x in a row
            if (_lastNewsIndex >= 0 && _curActMessageQty > 1)
            {
                if (_lastNewsIndex == i)
                {
                    continue;
                }
            }

            _remainingNewsItems.Add(i);
        }

        FENVIBEXTools.Randomize(_remainingNewsItems);
    }

    /// <summary>
    /// Counts the consecutive message keys from 0 for each act and stops at the first missing one;
    /// if none is missing the count stays -1 and counting is tried again on the next load.
    /// </summary>
    void DetermineMsgQty()
    {
        for(int i = 0; i < 99; ++i)
        {
            if(!Localization.Exists(string.Format("Newsticker_Act1_Message{0}", i)))
            {
                _act1MessageQty = i;
                break;
            }
        }

        for (int i = 0; i < 99; ++i)
        {
            if (!Localization.Exists(string.Format("Newsticker_Act2_Message{0}", i)))
            {
                _act2MessageQty = i;
                break;
            }
        }

        for (int i = 0; i < 99; ++i)
        {
            if (!Localization.Exists(string.Format("Newsticker_Act3_Message{0}", i)))
            {
                _act3MessageQty = i;
                break;
            }
        }

        Debug.Log(string.Format("DetermineMsgQty Act1: {0} Act2: {1} Act3: {2}", _act1MessageQty,_act2MessageQty, _act3MessageQty));
    }
}
