/*
 * Counts down once per second on the attached Text, from timeToStartAt to 1, then hides its
 * GameObject; each re-enable restarts the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimerSP : MonoBehaviour {

  Text text;
  public int timeToStartAt = 10;

  void Awake () {
    text = GetComponent<Text>();
  }

  void OnEnable () {
    StartCoroutine(timerBegin(timeToStartAt));
  }

  void OnDisable () {
    StopAllCoroutines();
  }

  IEnumerator timerBegin(int time) {
    // With 10, this shows 10 down to 1; a zero or negative start hides the object at once.
    for(int i = 0; i < time; i++) {
      int secondsRemaining = time - i;
      text.text = "" + secondsRemaining;
      yield return new WaitForSeconds(1);
    }
    gameObject.SetActive(false);
  }
}
