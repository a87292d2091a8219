/*
 * Shows vitality and the two productivity figures from Vitalitys, updating through their change
 * events, and pulses an animator whenever a productivity value rises. Start subscribes first and
 * then pushes the current values through the same handlers, so the labels are filled before any
 * event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class VitalityView : MonoBehaviour {
    public Text Vitality;
    public Text ManualProductivity;
    public Text AutoProductivity;
    public Text AutoProduction;

    public Animator manualProductivityAnim;
    public Animator autoProductivityAnim;

    /// <summary>
    /// Starting at MaxValue means the first value from Start never counts as a rise, so no pulse
    /// plays on load.
    /// </summary>
    private double manualProductivity = double.MaxValue;
    private double autoProductivity = double.MaxValue;

    void Start()
    {
        Vitalitys.onChangedVitality += OnChangedVitality;
        Vitalitys.onChangedManualProductivity += OnChangedManualProductivity;
        Vitalitys.onChangedAutoProductivity += OnChangedAutoProductivity;
        Vitalitys.onAutoProduction += OnAutoProduction;

        // The auto-production label starts empty until the first event.
        OnAutoProduction(0d);
        OnChangedVitality(Vitalitys.Vitality);
        OnChangedManualProductivity(Vitalitys.RealManualProductivity);
        OnChangedAutoProductivity(Vitalitys.RealAutoProductivity);

        // When none is assigned, the Animator on the text's parent is used. This runs after the
        // first updates, which cannot trigger a pulse anyway.
        if(manualProductivityAnim == null)
        {
            manualProductivityAnim = ManualProductivity.transform.parent.GetComponent<Animator>();
        }
        if(autoProductivityAnim == null)
        {
            autoProductivityAnim = AutoProductivity.transform.parent.GetComponent<Animator>();
        }
    }

    void OnChangedVitality(double value)
    {
        Vitality.text = MyUtils.DoubleToString(value);
    }

    void OnChangedManualProductivity(double value)
    {
        ManualProductivity.text = MyUtils.DoubleToString(value);

        // Only increases animate; equal or lower values just update the text.
        if(value > manualProductivity)
        {
            if(manualProductivityAnim != null)
                manualProductivityAnim.SetTrigger("Change");
        }
        manualProductivity = value;
    }

    void OnChangedAutoProductivity(double value)
    {
        AutoProductivity.text = MyUtils.DoubleToString(value);
        if(value > autoProductivity)
        {
            if(autoProductivityAnim != null)
                autoProductivityAnim.SetTrigger("Change");
        }
        autoProductivity = value;
    }

    void OnAutoProduction(double value)
    {
        // Zero clears the label, and any other value shows "+" before MyUtils' formatting of it,
        // e.g. 12.5.
        if(value != 0)
        {
            var sb = new StringBuilder();
            sb.Append('+');
            sb.Append(MyUtils.DoubleToString(value));
            AutoProduction.text = sb.ToString();
        }
        else
        {
            AutoProduction.text = string.Empty;
        }
    }
}
