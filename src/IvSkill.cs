/*
 * Shows one item-driven skill button. StartEx builds the item from data and sets the button icon.
 * Each Update then reads the item's state and elapsed time to drain a duration or cooldown gauge,
 * print the remaining seconds and grey out the button while time remains. Clicking calls Use on
 * the item, and until StartEx runs, Update and OnSubmit do nothing.
 */
using System;
using WelteDor;
using UnityEngine;
using UnityEngine.UI;

public class IvSkill : MonoBehaviour
{
    SfItem Item;

    public Image CooldownGage;
    public Image DurationGage;
    int RestTime = 0;
    public Text TimeText;

    Button submit = null;

    /// <summary>
    /// Unassigned references fall back to components found in the hierarchy; GetComponentInChildren
    /// searches the object itself first, so the cooldown gauge and time text may come from the
    /// button's own object.
    /// </summary>
    void Awake()
    {
        submit = transform.GetComponentInChildren<Button>();

        if ( DurationGage == null )
        {
            DurationGage = transform.GetComponent<Image>();
        }

        if ( CooldownGage == null )
        {
            CooldownGage = submit.transform.GetComponentInChildren<Image>();
        }

        if ( TimeText == null )
        {
            TimeText = submit.GetComponentInChildren<Text>();
        }

        TimeText.text = string.Empty;
        submit.enabled = true;
        submit.onClick.AddListener(OnSubmit);
    }

    public virtual void StartEx(RDItem data)
    {
        gameObject.SetActive(true);

        Item = SfItemFactory.Create(data);

        string icon = Item.Data.Icon;
        // Without an icon of its own, the base item's icon is used; if no sprite is found, the
        // button keeps the sprite it already has.
        if ( string.IsNullOrEmpty(icon) )
        {
            icon = Item.Data.BaseItem.Icon;
        }

        var sprite = GARDETRAResources.GetSprite(icon);

        if ( sprite != null )
        {
            submit.GetComponent<Image>().sprite = sprite;
        }
    }

    void Update()
    {
        if ( Item != null )
        {
            int newTime = 0;

            // 지속시간이 줄어드는 스크롤바의 표현
            if ( Item.State == SfItem.ItemState.InUse )
            {
                // Example: Duration 10 and ElapsedTime 3.2 give fill 0.68 and newTime (int)6.8 + 1
                // = 7; the + 1 keeps the shown count above zero until the time is fully used up.
                float delta = 1.0f - Item.ElapsedTime / Item.Duration;
                DurationGage.fillAmount = delta;

                if ( delta > 0 )
                {
                    newTime = (int)( Item.Duration - Item.ElapsedTime ) + 1;
                }
            }
            else if ( DurationGage.fillAmount != 0 )
            {
                DurationGage.fillAmount = 0;
            }

            // 쿨타임이 줄어드는 스크롤바의 표현
            if ( Item.State == SfItem.ItemState.InCooldown )
            {
                float delta = 1.0f - Item.ElapsedTime / Item.CooldownTime;
                CooldownGage.fillAmount = delta;

                if ( delta > 0 )
                {
                    newTime = (int)( Item.CooldownTime - Item.ElapsedTime ) + 1;
                }
            }
            else if ( CooldownGage.fillAmount != 0 )
            {
                CooldownGage.fillAmount = 0;
            }

            // 서식을 새로 작성한다
            if ( newTime != RestTime )
            {
                string restTime;

                if ( newTime > 0 )
                {
                    restTime = TimeSpan.FromSeconds(newTime).ToString();
                    // For example, 7 seconds is shown as "00:07", while 3700 seconds keeps its
                    // hour part as "01:01:40".
                    if ( newTime < 3600 )
                    {
                        // '00:00:00'에서 앞의 00:(3 글자)를 삭제한다.
                        restTime = restTime.Substring(3);
                    }
                }
                else
                {
                    restTime = string.Empty;
                }

                TimeText.text = restTime;
                
                RestTime = newTime;
            }

            // 비활성화/활성화
            if (newTime != 0)
            {
                // 스킬 사용 불가들 때 버튼이 회색 빛을 띄는 연출
                if (submit.enabled)
                {
                    submit.enabled = false;
                    submit.GetComponent<Image>().color = Color.gray;
                }
            }
            else if (!submit.enabled)
            {
                submit.enabled = true;
                submit.GetComponent<Image>().color = Color.white;
            }
        }
    }

    public void OnSubmit()
    {
        if ( Item != null )
        {
            Item.Use();
        }
    }
}
