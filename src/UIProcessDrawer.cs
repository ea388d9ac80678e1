/*
 * Draws one process as input and output item drawers, plus a progress bar and a production-rate
 * label. Initialize pairs each stock object with the drawer at the same index. Refresh, TickUpdate
 * and OnGetSupplement fan out to every drawer in both lists. The progress and speed calls go
 * straight to their widgets.
 */
using System;
using System.Collections.Generic;
using TMPro;
using Sirenix.OdinInspector;
using UnityEngine;
using sunny.Utilities;
using DG.Tweening;
using UnityEngine.UI;

public class UIProcessDrawer : MonoBehaviour
{
    public List<UIProcessItemDrawer> inputItemDrawers;
    public List<UIProcessItemDrawer> outputItemDrawers;
    public UIProgressBar progressBar;
    public TextMeshProUGUI productionSpeedText;

    public virtual void Initialize(object[] _inputStocks, object[] _outputStocks)
    {
        if (_inputStocks != null) {
            // Each list needs at least as many drawers as stocks. Drawers beyond the stock count
            // are never initialized, but they still receive every Refresh and TickUpdate.
            for (int i = 0; i < _inputStocks.Length; i++) {
                inputItemDrawers[i].Initialize(_inputStocks[i]);
            }
        }

        if (_outputStocks != null) {
            for (int i = 0; i < _outputStocks.Length; i++) {
                outputItemDrawers[i].Initialize(_outputStocks[i]);
            }
        }
    }

    public virtual void Refresh()
    {
        foreach (var itemDrawer in inputItemDrawers) {
            itemDrawer.Refresh();
        }

        foreach (var itemDrawer in outputItemDrawers) {
            itemDrawer.Refresh();
        }
    }

    /// <summary>
    /// The input and output variants both redraw every drawer.
    /// </summary>
    public virtual void RefreshInput()
    {
        Refresh();
    }

    public virtual void RefreshOutput()
    {
        Refresh();
    }

    public virtual void TickUpdate() {
        foreach (var itemDrawer in inputItemDrawers) {
            itemDrawer.TickUpdate();
        }

        foreach (var itemDrawer in outputItemDrawers) {
            itemDrawer.TickUpdate();
        }
    }

    public virtual void OnGetSupplement() {
        foreach (var itemDrawer in inputItemDrawers) {
            itemDrawer.OnGetSupplement();
        }

        foreach (var itemDrawer in outputItemDrawers) {
            itemDrawer.OnGetSupplement();
        }
    }

    public virtual void RefreshProgressBar(float value) {
        this.progressBar.SetValue(value);
    }

    public virtual void RefreshProgressBarInstant(float value) {
        this.progressBar.SetValueInstant(value);
    }

    public virtual void SetProductionSpeed(TimeSpan productionRate) {
        // 36,000,000,000 ticks is one hour (3600 s × 10,000,000 ticks per second). The long
        // division truncates, so a rate of 7 min (4,200,000,000 ticks) shows "8 / h", and rates
        // over an hour show "0 / h". A zero TimeSpan throws DivideByZeroException.
        this.productionSpeedText.text = (36000000000 / productionRate.Ticks).ToString("F0") + " / h";
    }
}
