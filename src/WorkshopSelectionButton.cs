/*
 * A Button that drops any selection made after the wheeler reports the selection approved,
 * skipping the base handler; otherwise it selects normally and then forwards the event to its
 * parent element's OnSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class WorkshopSelectionButton : Button
{
    public int Index;
    public WorkshopSelectionElement Parent;

    public override void OnSelect(BaseEventData eventData)
    {
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("OnSelect " + WorkshopSelectionWheeler.Instance.IsSelectionApproved());
        }
        if (WorkshopSelectionWheeler.Instance.IsSelectionApproved())
        {
            return;
        }
        base.OnSelect(eventData);
        if (GameSettings.Instance.ShowOtherLogs)
        {
            Debug.Log("OnSelect " + Parent.Index);
        }
        Parent.OnSelect();
    }
}
