/*
 * Handles the chat box. It sends typed or expression-button text through the multiplayer manager.
 * Each received message is added to two text lists: one holds the raw message, the other keeps
 * only the expression codes, padded with spaces so each sits roughly where it appears in the raw
 * line. Received messages are also copied into the multiplayer room UI's last-chat lists.
 */
using System.Text;
using System.Collections;
using UnityEngine;

public class ChatInputHandler : MonoBehaviour
{
    public UITextList textList;
    public UITextList expressionTextList;
    public bool fillWithDummyData = false;

    [SerializeField] private UIInput mInput;

    // Use this for initialization
    void Start()
    {
        // A single-line label keeps the input field from growing as text is typed.
        mInput.label.maxLineCount = 1;

        if (fillWithDummyData && textList != null)
        {
            // Thirty filler lines with alternating colour tags, added only when fillWithDummyData
            // is set.
            for (int i = 0; i < 30; ++i)
            {
                textList.Add(((i % 2 == 0) ? "[FFFFFF]" : "[AAAAAA]") + "This is an example paragraph for the text list, testing line " + i + "[-]");
            }
        }
    }

    public void OnSubmit()
    {
        if (textList != null)
        {
            // NGUI markup is removed from the typed text, and nothing is sent if that leaves it
            // empty.
            string teStr = NGUIText.StripSymbols(mInput.value);  
            if (!string.IsNullOrEmpty(teStr))
            {
                MultiplayerManager.Instance.SubmitChatText(teStr);
                mInput.value = string.Empty;
                mInput.isSelected = false;
            }
        }
    }

    public void OnSubmitExpression()
    {
        if (textList != null)
        {
            // The pressed button's object name is the expression code itself; it is appended to
            // whatever is already typed and sent along with it.
            var txt = UIButton.current.gameObject.name;

            // Buttons whose names lack "#e" are ignored.
            if (!txt.Contains("#e"))
                return;

            mInput.value += txt;
            OnSubmit();
        }
    }

    public void UpdateTxtList( string currentMessage) 
    {
        // Built before either list is updated, so both lists and the room UI copies get matching
        // entries.
        string Expression = filterdToExpression(currentMessage);

        textList.Add(currentMessage);
        expressionTextList.Add(Expression);

        MultiplayerRoomUI tRoomUI = UnitySingleton<UIManager>.Instance.MultiplayerRoomUI.GetComponent<MultiplayerRoomUI>();
        tRoomUI.lastChatText.Add(currentMessage);
        tRoomUI.lastChatExpressionText.Add(Expression);

    }

    public void ClearChatText()
    {
        textList.Clear();
        expressionTextList.Clear();
    }

    //NGUI does not support displaying images on UITextList
    //Try adding a fixed number of spaces in replace of [#e0] instead
    //8 spaces is about 1/4 char of text and we have 8 characters in [#e0] so we add 2 spaces in replacement
    string filterdToExpression(string s)
    {
        // Walks the message and tracks where plain text starts after each ']' tag. At each
        // five-character '#e' code it measures the text since the previous boundary with NGUIText
        // and emits a scaled number of spaces, then the code. Text after the last code is dropped,
        // so a message with no codes yields an empty string.
        StringBuilder newString = new StringBuilder();
        Stack topLayerStack = new Stack();
        // NGUIText measures with these static settings, so they must be set before
        // CalculatePrintedSize runs.
        NGUIText.finalSize = expressionTextList.textLabel.fontSize;
        NGUIText.dynamicFont = textList.textLabel.trueTypeFont;
        int startIndex = 0;  //First char, after '[' or ']'
        int width = 0;
        int spaces = 0;

        for (int i = 0; i < s.Length; i++)
        {
            if (s[i] == '[')
                topLayerStack.Push(s[i]);

            if (s[i] == ']')  //Symbol
            {
                if (topLayerStack.Count > 0)
                    topLayerStack.Pop();
                startIndex = i + 1;
            }

            // Requires four characters after '#' so that Substring(i, 5) stays in range.
            if (s[i] == '#' && i + 4 < s.Length && s[i + 1] == 'e')    //found symbol "#e0~#e~2"
            {
                string symbolInput = s.Substring(i, 5); //Symbol
                string msgInput = s.Substring(startIndex, i - startIndex);  //Message

                Vector2 measurements = NGUIText.CalculatePrintedSize(msgInput);
                width = Mathf.RoundToInt(measurements.x);

                startIndex = i + 5;
                
                // The padding grows with each code: the first adds 2, the second 4 and the third
                // 6.
                spaces += 2;
                width += spaces;

                float scale = (float)expressionTextList.textLabel.fontSize / ((float)expressionTextList.textLabel.defaultFontSize);

                // Width is halved and divided by the font-size ratio; a measured 40 plus 2 at
                // scale 1 gives 21 spaces.
                newString.Append(generateSpaces(Mathf.RoundToInt(width / (2 * scale))));
                newString.Append(symbolInput);
            }
        }

        return newString.ToString();
    }

    string generateSpaces(int n)
    {
        StringBuilder newString = new StringBuilder();
        for (int i = 0; i < n; i++)
        {
            newString.Append(" ");
        }
        return newString.ToString();
    }


}
