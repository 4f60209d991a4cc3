/*
 * Animates losing a life. It reads the current life count, labels the Old heart with one more than
 * that and the New heart with the count itself, and greys out the New heart. After a pause it
 * plays the loss sound, sends the old heart flying and rotating away, and fades the new one to
 * white. Play ends after the final wait, letting the caller continue.
 */
using System.Collections;
using System.Collections.Generic;
using DaldeVel;
using DaldeVel.Manager;
using UnityEngine;

public class LostLifePanelBehaviour : IWinPanel
{
    public AudioClip LostLifeSound;

    public override IEnumerator Play()
    {
        var oldLife = transform.Find("Old").gameObject;
        var newLife = transform.Find("New").gameObject;
        var oldLifeLabel = transform.Find("Old/Label").GetComponent<UILabel>();
        var newLifeLabel = transform.Find("New/Label").GetComponent<UILabel>();

        var life = DaldeVelSagaManager.Singleton.UpdateLife();
        // Example: UpdateLife returns 2, so Old shows 3 and New shows 2.
        oldLifeLabel.text = (life + 1).ToString();
        newLifeLabel.text = life.ToString();

        var param = new Dictionary<string, string>();

        CandyAnalytics.Singleton.LogEvent("Loose", false, param);

        foreach (var widget in newLife.GetComponentsInChildren<UIWidget>())
            widget.color = new Color(0.5f, 0.5f, 0.5f, 1f);

        yield return new WaitForSeconds(0.6f);
        
        DaldeVelMusicManager.Singleton.PlaySound(LostLifeSound, 1f);

        TweenPosition.Begin(oldLife, 0.8f, new Vector3(150, -740, -10));
        TweenRotation.Begin(oldLife, 0.8f, Quaternion.Euler(0, 0, -120));
        TweenColorAll.Begin(newLife, 0.6f, Color.white);

        // This wait is longer than the 0.8 s tweens, so they finish before Play returns.
        yield return new WaitForSeconds(1.4f);
    }
}
