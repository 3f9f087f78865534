/*
 * Wraps TextMesh text so lines hold about MAX_CHAR_PER_LINE characters; Awake caches the
 * components and re-wraps the text set in the editor.
 */
using UnityEngine;

public class TextMeshBehaviour : MonoBehaviour {
    public int MAX_CHAR_PER_LINE;
    public bool forceWrap;
    public bool isRTL;

	TextMesh textMesh;
	MeshRenderer meshRenderer;

	string[] tempArrString;
	char[] tempArrChar;
	string tempResult;
	int tempIndex;
	int charcount;
	public void setText(string txt)
	{
        string result = string.Empty;

        int charcount = 0;
        // forceWrap inserts a space after every run of characters so WrapText can break long
        // words: with MAX_CHAR_PER_LINE 3, "abcdef" becomes "ab cde f".
        if (forceWrap)
        {
            for (int i = 0; i < txt.Length; i++)
            {
                charcount++;
                if (charcount >= MAX_CHAR_PER_LINE)
                {
                    result += ' ';
                    charcount = 0;
                }
                result += txt[i];
            }
        }
        else
        {
            result = txt;
        }
		
        textMesh.text = WrapText(result, MAX_CHAR_PER_LINE);
    }

    private string WrapText(string text, int maxchar)
    {
        string result = string.Empty;

        // Words are split on single spaces and packed greedily into lines of about maxchar
        // characters.
        string[] arrstr = text.Split(' ');
        string resultLine = string.Empty;
        // Walks the words from last to first and prepends each one, so the end of the text fills
        // the first line: "a b c" with maxchar 3 gives "b c " and then "a ".
        if (isRTL)
        {
            for (int i = arrstr.Length - 1; i >= 0; i--)
            {
                if (resultLine.Length + arrstr[i].Length <= maxchar)
                {
                    resultLine = arrstr[i] + ' ' + resultLine;
                }
                else
                {
                    result += resultLine;
                    result += '\n';
                    resultLine = arrstr[i] + ' ';
                }
            }
        }
        else
        {
            for (int i = 0; i < arrstr.Length; i++)
            {
                if (resultLine.Length + arrstr[i].Length <= maxchar)
                {
                    // The first line starts with a space and a later one has two after its first
                    // word; the length check leaves these out, so a line can run past maxchar.
                    resultLine = resultLine + ' ' + arrstr[i];
                }
                else
                {
                    result += resultLine;
                    result += '\n';
                    resultLine = arrstr[i] + ' ';
                }
            }
        }
       
        result += resultLine;

        return result;
    }

    float getMeshTextWidth()
    {
        // Rendered width in world units, taken from the renderer bounds.
        return meshRenderer.bounds.size.x;
    }
    // Use this for initialization
    void Awake()
    {
        textMesh = this.GetComponent<TextMesh>();
        meshRenderer = this.GetComponent<MeshRenderer>();

        // setText needs textMesh, so the components are cached before it runs.
        setText(textMesh.text);
    }
}
