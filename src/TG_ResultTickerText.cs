/*
 * Scrolls a line of text leftward from the right edge of the screen and raises runNextText once it
 * passes the left side. When an estimate of its width has also gone past, it resets and
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TG_ResultTickerText : MonoBehaviour
{

    public Text text;
    Vector3 startPos;
    Vector3 screenSize;
    float totalLength;
    char[] textArr = new char[] { };
    public bool runNextText;

    // Use this for initialization
    void Start()
    {
        screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        startPos = new Vector3(screenSize.x - 1, transform.position.y, transform.position.z);
        transform.position = startPos;
        calculateSize();
    }

    // Update is called once per frame
    void Update()
    {
        // Lerping toward position minus transform.right by 2 * deltaTime moves the text 2 units
        // per second to its left, independent of frame rate.
        transform.position = Vector3.Lerp(transform.position, transform.position - transform.right, Time.deltaTime * 2);

        Vector3 total = transform.position;
        if (total.x + screenSize.x < 0)
        {
            runNextText = true;
        }

        // Width is estimated at 0.25 units per character, so a 20-character line resets once its x
        // is 5 units beyond the mirror of the right edge.
        if (transform.position.x + totalLengthCalculated(textArr.Length,.25f) < screenSize.x * -1)
        {
            reset();
        }

    }

    void reset()
    {
        transform.position = startPos;
        calculateSize();
        runNextText = false;
        gameObject.SetActive(false);   
    }

    float totalLengthCalculated(float length, float widthRequired)
    {
        return length * widthRequired;
    }

    void calculateSize()
    {
        Font font = text.font;
        CharacterInfo characterInfo;

        textArr = text.text.ToCharArray();
        foreach (char a in textArr)
        {
            font.GetCharacterInfo(a, out characterInfo, text.fontSize);
            totalLength += characterInfo.advance;
        }        
    }

}
