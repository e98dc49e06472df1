/*
 * A category entry on the level-select panel: Awake takes the Text among its children, Initialize
 * stores a Category and writes its name there, and OnClicked plays the click sound if an
 * AudioPlayer exists, makes that category current, hides the category panel and opens the level
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;

namespace TeltaNix.Manager
{
    /// <summary>
    /// One entry on the category panel; opens that category's level list when clicked.
    /// </summary>
    public class CategoryButton : MonoBehaviour
    {
        private Text text;
        private Category category;

        private void Awake()
        {
            text = GetComponentInChildren<Text>();
        }

        public void Initialize(Category category)
        {
            this.category = category;
            text.text = category.categoryName;
        }

        public void OnClicked()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            CategoryLibrary.instance.ChooseCategory(category);
            CategoryManager.instance.gameObject.SetActive(false);
            ListManager.instance.ShowList(typeof(ListButton));
        }
    }
}
