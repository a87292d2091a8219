using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using WelteDor;
using System;

/// <summary>
/// '부재중 보상' 팝업을 띄우는 팝업 스크립트이다.
/// </summary>
class MpRestBonus : MsgPopup.Handler
{
    /// <summary>
    /// The count-up adds one fiftieth of the bonus each frame, so it takes about 50 frames
    /// regardless of bonus size (25 for the doubled bonus, which starts at half).
    /// </summary>
    const float rollingFrames = 50.0f;
    const float rollingTime = 1.0f;
    const float timePerFrame = 0.1f;

    public MpRestBonus()
    {

    }

    /// <summary>
    /// Caption에 표시된 보상 값을 0부터 올라가는 연출로 보여준다.<br />
    /// - isDoubleBonus == true일 때 <br />
    ///   절반 값부터 보여주고 0.5초 대기한 뒤 연출을 시작한다.
    /// </summary>
    /// <param name="args"></param>
    public override void Show(object[] args)
    {
        base.Show(args);

        MsgPopup msgPopup = transform.GetComponent<MsgPopup>();

        var text = msgPopup.Caption.GetComponent<UILabel>().text;
        // Reads the caption back after base.Show wrote it, so the caption string must be the bonus
        // amount in a form StringToDouble accepts.
        Double bonus = MyUtils.StringToDouble(text.text);

        // args[4] must be a bool saying whether this is the doubled bonus; a shorter array or
        // another type there throws here.
        StartCoroutine(RollingRestBonus(bonus, (bool)args[4]));
    }
    
    IEnumerator RollingRestBonus(Double bonus, bool isDoubleBonus)
    {
        MsgPopup msgPopup = transform.GetComponent<MsgPopup>();

        var text = msgPopup.Caption.GetComponent<UILabel>().text;
        // Example: bonus 1000 gives a step of 20; bonus 30 gives 0.6, which is below 1, so the
        // whole amount is shown in a single step.
        Double add = bonus / rollingFrames;

        if (add < 1.0)
            add = bonus;

        // With the doubled bonus the display starts at half the bonus instead of zero before the
        // pause, and counts up from there.
        text.text = isDoubleBonus ? MyUtils.DoubleToString(bonus * 0.5) : "0";

        if (isDoubleBonus)
            yield return new WaitForSeconds(0.5f);

        Double value = isDoubleBonus ? bonus * 0.5 : 0;

        // The loop can overshoot bonus on its last step, which is why the exact value is written
        // after it.
        while (value < bonus)
        {
            value += add;
            text.text = MyUtils.DoubleToString(value);
            yield return null;
        }

        text.text = MyUtils.DoubleToString(bonus);
    }
}
