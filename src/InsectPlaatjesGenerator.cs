/*
 * Builds the insect card grid at Awake from every sprite in the Resources "Cards" folder. The file
 * names are ordered by their first run of digits. Each name spawns one card prefab whose picture,
 * cover, number labels, insect name and CardStatus data are all cut from parts of that name.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class InsectPlaatjesGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject cardPrefab;
    [SerializeField]
    private Transform container;

    private Image cardImage;
    private Image cardCover;
    private Text cardTextLeft;
    private Text cardTextRight;
    private Text cardCoverTextLeft;
    private Text cardCoverTextRight;
    private Text cardInsectName;



    private void Awake()
    {
        // Loads the cards through Resources, which the built game holds as well as the editor.
        Sprite[] cardImages = Resources.LoadAll<Sprite>("Cards");
        // Sort by filename, because the load order does not hold on build
        var sortedList = cardImages.Select(f => f.name + ".png").ToList();

        // The numeric compare puts a name holding 2 before one holding 10, which a plain string
        // sort would reverse.
        sortedList.Sort((x, y) => ExtractNumber(x).CompareTo(ExtractNumber(y)));
        foreach (var item in sortedList)
        {
            Debug.Log(item);
            SpawnInsectCard(item);
        }
    }

    private static int ExtractNumber(string text)
    {
        // With no digits, or a number too large for int, the match value fails TryParse and 0 is
        // returned, so such names sort to the front.
        Match match = Regex.Match(text, @"\d+");
        if (match == null)
            return 0;

        int n;
        if (!int.TryParse(match.Value, out n))
            return 0;
        return n;
    }
    
    private void SpawnInsectCard(string imgName)
    {
        // Awake appended ".png" to each name, so the last 4 characters are always that suffix.
        imgName = imgName.Substring(0, imgName.Length - 4); // Remove the ".png"

        GameObject cardClone = Instantiate(cardPrefab, container);

        cardImage = cardClone.transform.Find("Plaatje").GetComponent<Image>();
        cardImage.sprite = Resources.Load<Sprite>("Cards/" + imgName);

        string imgNumber = Regex.Match(imgName, @"\d+").Value;

        cardTextLeft = cardImage.transform.Find("NumberLeft").GetComponent<Text>();
        cardTextRight = cardImage.transform.Find("NumberRight").GetComponent<Text>();

        cardTextLeft.text = imgNumber + ".1";
        cardTextRight.text = imgNumber + ".2";

        // grab category
        string imgCategory = Regex.Match(imgName, @"(?<=_).+?(?=_)", RegexOptions.RightToLeft).Value;
        // imgCategory is the text between the last two underscores, e.g. "aa" from "12_aa_bb", and
        // names the cover sprite in Categories.
        cardCover = cardClone.transform.Find("PlaatjeCover").GetComponent<Image>();
        cardCover.sprite = Resources.Load<Sprite>("Categories/" + imgCategory);

        cardCoverTextLeft = cardCover.transform.Find("NumberLeft").GetComponent<Text>();
        cardCoverTextRight = cardCover.transform.Find("NumberRight").GetComponent<Text>();

        cardCoverTextLeft.text = imgNumber + ".1";
        cardCoverTextRight.text = imgNumber + ".2";

        // grab insectname
        string imgInsectName = Regex.Match(imgName, @"([^_]+)$", RegexOptions.RightToLeft).Value;
        // The insect name is everything after the last underscore, "bb" in that example.
        cardClone.transform.Find("InsectName").GetComponent<Text>().text = imgInsectName.ToUpper();

        // Also set the status class
        cardClone.transform.GetComponent<CardStatus>().name = imgInsectName.ToLower();
        // These run right after Instantiate and before the clone's Start, so CardStatus.Start can
        // already look up its database entry by this id.
        cardClone.transform.GetComponent<CardStatus>().id = imgNumber;
        // lockImage is the category cover, so CardStatus hides that cover once the card's entry is
        // unlocked.
        cardClone.transform.GetComponent<CardStatus>().lockImage = cardClone.transform.Find("PlaatjeCover").gameObject;
    }

    private void Update()
    {

    }
}
