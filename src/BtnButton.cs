/*
 * Base behaviour for item and shop buttons. It wraps a UIItemButton on the same object, tints its
 * graphic gray while disabled, and adds labelled rows through the button's multi-text list.
 * Subclasses call StartEx first, which caches the button and its original color; the other members
 * rely on that cache. When an item is attached, a coroutine polls the item's duration and
 * cooldown, fills the gauges, shows the remaining time and keeps the button disabled until the
 * time runs out. EnableByGameMoney instead ties Enabled to the player's balance against the item
 * price, and OnDestroy restores the color and unsubscribes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BtnButton : MonoBehaviour
{
    /// <summary>
    /// Resolves the component type named by the style's Script. If Type.GetType finds no such type,
    /// it falls back to BtnButton itself.
    /// </summary>
    public static Type GetType(WelteDor.RDButtonStyle style) {
        var type = Type.GetType(style.Script);
        
        if (type == null) {
            type = Type.GetType("BtnButton");
        }
        
        return type;
    }
    
    
    /// <summary>
    /// Does the same lookup, but first fetches the style row whose index is the enum's integer
    /// value.
    /// </summary>
    public static Type GetType(WelteDor.ButtonStyle style) {
        var type = Type.GetType(WelteDor.SfRsdData<WelteDor.RDButtonStyle>.GetAt((int)style).Script);
        
        if (type == null) {
            type = Type.GetType("BtnButton");
        }
        
        return type;
    }
    
    
    protected SfItem Item;

    /// <summary>
    /// Caches the UIItemButton and its starting graphic color, which Enabled and OnDestroy restore
    /// later. The condition arguments are not read here.
    /// </summary>
    public virtual void StartEx(List<SfMission> condition, bool showConditionAtButton) {
        button = transform.GetComponent<UIItemButton>();
        button.Enabled = true;
        btnColor = button.targetGraphic.color;
    }

    /// <summary>
    /// Does the same setup, and also stores the item whose timers drive the cooldown coroutine and
    /// whose price gates EnableByGameMoney.
    /// </summary>
    public virtual void StartEx(SfItem item) {
        button = transform.GetComponent<UIItemButton>();
        button.Enabled = true;
        btnColor = button.targetGraphic.color;
        
        Item = item;
    }
    
    
    /// <summary>
    /// Starts the timer loop once an item is known. If OnEnable already started one, the run
    /// counter makes the earlier loop stop.
    /// </summary>
    private void Start() {
        if (Item != null) {
            StartCoroutine(checkCooldownTimeAndDuration());
        }
    }
    
    
    /// <summary>
    /// Each AddText overload forwards to the button's multi-text list and returns the new row's
    /// text, or null when the button has no such list.
    /// </summary>
    public UIText AddText(Sprite s) {
        if (button.multiText != null) {
            return button.multiText.Add(s);
        }
        return null;
    }
    
    
    public UIText AddText(System.Func<string> text) {
        if (button.multiText != null) {
            return button.multiText.Add(text);
        }
        return null;
    }
    
    
    public UIText AddText(Sprite s, System.Func<string> text) {
        if (button.multiText != null) {
            return button.multiText.Add(s, text);
        }
        return null;
    }
    
    
    public UIText AddText(string text) {
        if (button.multiText != null) {
            return button.multiText.Add(text);
        }
        return null;
    }
    
    
    public UIText AddText(Sprite s, string text) {
        if (button.multiText != null) {
            return button.multiText.Add(s, text);
        }
        return null;
    }
    
    
    /// <summary>
    /// A null or empty name leaves the current clip in place.
    /// </summary>
    public void SetSound(string name) {
        if (!string.IsNullOrEmpty(name)) {
            button.audioClip = GARDETRAResources.GetSound(name);
        }
    }
    
    
    public void ResetButtonColor() {
        if (button != null) {
            button.targetGraphic.color = btnColor;
        }
    }
    
    
    protected virtual void OnDestroy() {
        if (button != null) {
            button.targetGraphic.color = btnColor;
        }

        // Only one of the two events was subscribed, depending on the price type, so removing the
        // other is a no-op. A fresh delegate for the same method and instance matches the
        // subscribed one.
        if (isEnableGameMoney) {
            GameMoney.onChangedJewel -= new System.Action<int>(OnChangedGameMoney);
            GameMoney.onChangedGold -= new System.Action<int>(OnChangedGameMoney);
        }
    }
    
    
    /// <summary>
    /// Restarts the timer loop each time the object is re-enabled, because Unity stops coroutines
    /// when the object is deactivated.
    /// </summary>
    private void OnEnable() {
        CheckCooldownTimeAndDuration();
    }
    
    
    public virtual bool IsUnlockButton { get { return false; } }
    public virtual bool IsDefault { get { return false; } }

    protected UIItemButton button;
    private bool buttonEnabled = true;
    protected UnityEngine.Color btnColor;
    public Action<bool> onChangeState;
    
    /// <summary>
    /// Each set applies the interactable state and the tint (original color or gray), but
    /// onChangeState is raised only on a real change. Reading returns the last stored value.
    /// </summary>
    public bool Enabled {
        set {
            // Any exception is dropped, for example when button is still unassigned before
            // StartEx; if it happens on the first line, buttonEnabled keeps its old value.
            try {
                button.Enabled = value;
                button.targetGraphic.color = value ? btnColor : UnityEngine.Color.gray;

                if (buttonEnabled != value) {
                    buttonEnabled = value;

                    // 通知
                    if (onChangeState != null) {
                        onChangeState(value);
                    }
                }
            }
            catch (System.Exception) {

            }
        }

        get {
            return buttonEnabled;
        }
    }

    public virtual void OnChangeLvupScale(int scale) {
        
    }

    /// <summary>
    /// Each timer run increments this counter. A run that finds a newer value after waiting knows
    /// it has been superseded.
    /// </summary>
    private int checkCooldownTimeAndDurationCount;
    
    public void CheckCooldownTimeAndDuration() {
        if (isActiveAndEnabled && Item != null) {
            StartCoroutine(checkCooldownTimeAndDuration());
        }
    }

    /// <summary>
    /// The body runs only when money gating is off, the button is cached and timeTextIndex is no
    /// longer -1. If the chosen row is missing, it falls back to text row 0.
    /// </summary>
    protected IEnumerator checkCooldownTimeAndDuration() {
        // Defers the first read of the item state by one frame.
        yield return null;

        if (isEnableGameMoney == false && button != null && timeTextIndex != -1) {
            int checksum = ++checkCooldownTimeAndDurationCount;
            UIText timeText = button.multiText.GetText(timeTextIndex);
            if (timeText == null) {
                timeText = button.multiText.GetText(0);
            }
            
            int prev = 0;
            int rest = 0;
            
            do {
                // rest is 0 on the first pass, so the state is read at once. Later passes disable
                // the button and wait before reading it again.
                if (rest > 0) {
                    if (Enabled) {
                        Enabled = false;
                    }
                
                    if (button.cooldownGage != null) {
                        yield return null;
                    }
                    else {
                        // With a cooldown gauge it waits one frame, so the fill updates every
                        // frame. Otherwise rest is a positive int here, so the wait is one second.
                        yield return new WaitForSeconds(rest > 1 ? 1 : rest);
                    }
                    
                    // Activeにしてから1秒ごとに起動
                    if (checksum != checkCooldownTimeAndDurationCount) {
                        // A newer run has started, so this one stops without touching Enabled,
                        // since the final re-enable checks the same counter.
                        break;
                    }

                    rest = 0;
                }
                
                float amount;

                if (Item.State == SfItem.ItemState.InUse) {
                    // This is the fraction of the active period left. For example, Duration 10 and
                    // ElapsedTime 3.4 give 0.66, and rest becomes (int)6.6 + 1 = 7 seconds.
                    amount = 1f - (Item.ElapsedTime / Item.Duration);
                    if (0 < amount) {
                        rest = (int)(Item.Duration - Item.ElapsedTime) + 1;
                    }
                }
                else {
                    amount = 0f;
                }
                if (button.durationGage != null) {
                    button.durationGage.fillAmount = amount;
                }
                
                if (Item.State == SfItem.ItemState.InCooldown) {
                    // Cooldown works the same way but rounds up: CooldownTime 10 and ElapsedTime
                    // 3.4 give CeilToInt(6.6) = 7. The else branch zeroes only the gauge amount,
                    // so a rest set by the duration branch survives.
                    amount = 1f - (Item.ElapsedTime / Item.CooldownTime);
                    if (0 < amount) {
                        rest = Mathf.CeilToInt(Item.CooldownTime - Item.ElapsedTime);
                    }
                }
                else {
                    amount = 0f;
                }
                if (button.cooldownGage != null) {
                    button.cooldownGage.fillAmount = amount;
                }
                
                // The label is rewritten only when the whole-second count changes; when rest
                // reaches 0 the label is cleared.
                if (rest != prev) {
                    string text;

                    if (rest > 0) {
                        // TimeSpan prints hh:mm:ss, and under an hour the leading "hh:" is cut, so
                        // 125 becomes 00:02:05 and then 02:05.
                        text = System.TimeSpan.FromSeconds(rest).ToString();
                        if (rest < 3600) {
                            text = text.Substring(3);
                        }
                    }
                    else {
                        text = string.Empty;
                    }

                    timeText.text = text;
                    prev = rest;
                }

            } while (rest > 0);

            // 復活
            if (checksum == checkCooldownTimeAndDurationCount) {
                // Only the newest run re-enables, and only if the button is disabled at this
                // point. The time row is then re-evaluated from its stored function, if it has
                // one.
                if (!Enabled) {
                    Enabled = true;
                    timeText.RefleshText();
                }
            }
        }
    }

    public void EnableByVitality() {

    }
    
    
    private void OnChangedVitality(double value) {
        
    }


    private bool isEnableGameMoney = false;

    /// <summary>
    /// Switches the button from timer mode to price mode, so the cooldown loop skips its body from
    /// now on. The handler runs once with the current balance to set the initial state. If the
    /// price type is neither Jewel nor Gold, nothing is subscribed and the price row gets no icon.
    /// </summary>
    public void EnableByGameMoney() {
        isEnableGameMoney = true;
        
        Sprite up = null;
        
        if (Item.Data.PriceType.Index == (int)WelteDor.ItemPrice.Jewel) {
            up = GARDETRAResources.Jewel;
            
            GameMoney.onChangedJewel += new System.Action<int>(OnChangedGameMoney);
            OnChangedGameMoney(GameMoney.Jewel);
        }
        else if (Item.Data.PriceType.Index == (int)WelteDor.ItemPrice.Gold) {
            up = GARDETRAResources.Gold;
            
            GameMoney.onChangedGold += new System.Action<int>(OnChangedGameMoney);
            OnChangedGameMoney(GameMoney.Gold);
        }

        // The price row reads Item.Data.Price each time it is refreshed.
        if (button.multiText != null) {
            AddText(up, () => Item.Data.Price.ToString());
        }
    }


    protected void OnChangedGameMoney(int value) {
        // The button is enabled when the balance covers the price: with a price of 100, a balance
        // of 99 disables it and 100 enables it.
        Enabled = value >= Item.Data.Price ? true : false;
    }

    
    /// <summary>
    /// -1 means there is no time row; the cooldown loop runs only after a subclass sets an index.
    /// </summary>
    protected int timeTextIndex = -1;

    public void RemoveAllText() {
        if (button.multiText != null) {
            button.multiText.RemoveAll();
        }
    }
}
