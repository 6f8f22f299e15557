/*
 * A menu button that, once initialised, stores its day or night flag globally, plays a click sound
 * and loads the next scene.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
[RequireComponent(typeof(Image))]
public class DayNightButton : KTMonoBehaviour
{
    void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void Init(Sprite sprite, bool isNight)
    {
        GetComponent<Image>().sprite = sprite;

        // Each Init call adds one more listener, so call it once per button. Mission games go to
        // mission selection; other games go straight to gameplay.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            KTUtils.IsNightTime = isNight;
            SoundManager.PlayButtonSound();

            if (KTUtils.IsMissonsGame)
            {
                IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("MissionSelectScene");
            } else {
                IXTADOR.SceneSwitching.SceneSwitcher.LoadScene("GamePlayScene", true);
            }
        });
    }
}
