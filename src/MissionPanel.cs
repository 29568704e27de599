/*
 * Shows one mission as its localized label with progress such as "3/10" on a second line, and
 * shows either the enabled or the disabled gift icon depending on completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionPanel: MenuPanel {
    public Text missionLabel;
    public GameObject disabledGift;
    public GameObject enabledGift;

    public void UpdateState(MissionsExtension.Mission mission) {
        missionLabel.text = GameRoot.Local.GetText(mission.missionData.label)+"\n"+mission.progress+"/"+mission.total;
        disabledGift.SetActive(!mission.isComplete);
        enabledGift.SetActive(mission.isComplete);
    }
}
