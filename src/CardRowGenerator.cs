/*
 * Builds the insect lab card layout from the loaded database. Cards are first grouped by category,
 * then each category gets a row of cards placed below the previous row. Each row's
 * ScrollRectNested is given the lab scroll view as its parent. Each card's sprite is loaded from
 * Resources using the part of its stored image path under a Resources folder. Content sizes grow
 * as rows and cards are added.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class CardRowGenerator : GUIManager
{
    [SerializeField] private GameObject categoryRows;
    [SerializeField] private GameObject insectCategories;
    [SerializeField] private GameObject insectLabScrollview;
    [SerializeField] private GameObject cardPrefab;
    [SerializeField] private GameObject categoryPrefab;
    public IDictionary<string, List<Insect>> insectCategoriesList = new Dictionary<string, List<Insect>>();

    void Start()
    {
        SortInsectsByCategory();
        GenerateCardLayout();
    }

    /// <summary>
    /// Groups by category string. A card whose category is already a key is appended to that list;
    /// otherwise a new one-card list is added. Order within a category follows db.cards.
    /// </summary>
    private void SortInsectsByCategory()
    {
        for (int i = 0; i < gameManager.db.cards.Count; i++)
        {
            if (insectCategoriesList.ContainsKey(gameManager.db.cards[i].category))
            {
                insectCategoriesList[gameManager.db.cards[i].category].Add(gameManager.db.cards[i]);
                continue;
            }
            var tempList = new List<Insect> { gameManager.db.cards[i] };
            insectCategoriesList.Add(gameManager.db.cards[i].category, tempList);
        }
    }

    private void GenerateCardLayout()
    {
        int j = 0;
        foreach (string categoryName in insectCategoriesList.Keys)
        {
            var row = Instantiate(categoryPrefab, categoryRows.transform);

            row.transform.SetParent(categoryRows.transform, false);
            row.GetComponent<ScrollRectNested>().parentScrollRect = insectLabScrollview.GetComponent<ScrollRect>();
            row.GetComponent<InsectlabCategory>().category = categoryName;

            var rect = row.GetComponent<RectTransform>();

            // Rows go downward by their own height: for row height h, row 0 sits at y 0 and row 2
            // at y -2h.
            rect.anchoredPosition = new Vector2(0, j * (rect.rect.height * -1));

            var categoryRect = insectCategories.GetComponent<RectTransform>();

            // The categories container grows by one row height for each row added.
            categoryRect.sizeDelta = new Vector2(0.0f, categoryRect.rect.height + rect.rect.height);

            var title = row.transform.Find("Title").GetComponent<Text>();

            title.text = categoryName;

            j++;
            int i = 0;

            foreach (var card in insectCategoriesList[categoryName])
            {
                i++;
                Transform categoryCardsParent = row.transform.Find("CategoryViewport").Find("CategoryCards");
                var cardInstance = Instantiate(cardPrefab, categoryCardsParent);

                var cardRect = cardInstance.GetComponent<RectTransform>();
                cardInstance.transform.SetParent(categoryCardsParent.transform, false);
                // i is counted from 1, so for card width w the cards sit at x = 0, w, 2w and so
                // on.
                cardInstance.transform.localPosition = new Vector3(cardRect.rect.width * i - cardRect.rect.width, 0, 0);

                // Takes the text between /Resources/ and the file extension, because
                // Resources.Load expects a path relative to a Resources folder without an
                // extension. For example, Assets/Resources/Cards/bee.png gives Cards/bee.
                string path = Regex.Match(card.imgPath, @"(?<=\/Resources\/)(.*)(?=\.[a-zA-Z])", RegexOptions.IgnoreCase).Value;
                var img = Resources.Load<Sprite>(path);
                cardInstance.transform.Find("Image").GetComponent<Image>().sprite = img;
                cardInstance.GetComponent<CardStatus>().name = card.name;
                cardInstance.GetComponent<CardStatus>().id = card.id;

                var categoryContentSizeFitter = categoryCardsParent.GetComponent<RectTransform>();

                // Rewritten after each card, so the row ends as card count * w + 15 wide.
                categoryContentSizeFitter.sizeDelta = new Vector2(
                    cardRect.rect.width * i + 15.0f,
                    categoryContentSizeFitter.rect.height
                );

            }
        }

        var contentRect = insectCategories.GetComponent<RectTransform>();

        // The final height is the accumulated row heights minus the rows container's local y.
        contentRect.sizeDelta = new Vector2(0f, contentRect.rect.height - categoryRows.GetComponent<RectTransform>().localPosition.y);
    }

    void Update()
    {

    }
}
