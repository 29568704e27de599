// Stand-in for the UI Extensions library's horizontal scroll snap: each direct child is a page and
// only the current page is active.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        private int currentScreen;

        private void Awake()
        {
            ShowCurrentScreen();
        }

        public int CurrentScreen()
        {
            return currentScreen;
        }

        public void NextScreen()
        {
            if (currentScreen < transform.childCount - 1)
            {
                currentScreen++;
                ShowCurrentScreen();
            }
        }

        public void PreviousScreen()
        {
            if (currentScreen > 0)
            {
                currentScreen--;
                ShowCurrentScreen();
            }
        }

        private void ShowCurrentScreen()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(i == currentScreen);
            }
        }
    }
}
