using SyteNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VGExtension;

public class GameTypeTagUI : MonoBehaviour
{
    private Image tagImage;
    private TextMeshProUGUI tagText;

    void Awake()
    {

        tagImage = GetComponent<Image>();
        tagText = GetComponentInChildren<TextMeshProUGUI>();

        Setup();

    }

    /// <summary>
    /// To set up the game type
    /// </summary>
    private void Setup()
    {

        // A non-numeric GameId leaves the tag with its default text and colour.
        if (!int.TryParse(TableDataManager.GameId, out int gameId))
        {

            return;

        }

        // Get the game type and its color
        (AppStringKey tagText, string color) = Utils.StringUtility.GetGameTypeAndColor(gameId, VGExtension.Extension.GetAppVarient());

        // Set the text
        this.tagText.Translate(tagText);

        // Set the color
        if (ColorUtility.TryParseHtmlString(color, out Color convertedColor))
        {

            tagImage.color = convertedColor;

        }

    }

}
