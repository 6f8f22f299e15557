/*
 * Shows an average frame rate measured over windows of just over two seconds. For example, 130
 * frames in 2.05 seconds shows 63 fps, and nothing shows before the first window ends.
 */
using UnityEngine;

public class FramerateCounter : MonoBehaviour
{
  private int frames;
  private float fps;
  private float updateInterval = 2;
  private float lastInterval = -1;
  
  private void Start()
  {
    lastInterval = Time.time;
  }
 
  private void OnGUI()
  {  
    if (fps != 0)
    {
      GUI.color = new Color(0, 0, 0, 1);  
      GUI.Label(new Rect(Screen.width * 0.5f, 0, Screen.width * 0.1f, Screen.height * 0.05f), Mathf.Floor(fps).ToString() + " fps");
    }
  }
 
  private void Update()
  {
    frames ++;
    float time = Time.time;
 
    float interval = time - lastInterval;
    if (interval > updateInterval) 
    {
      fps = frames / interval;
      frames = 0;
      lastInterval = time;
    }
  }
}
