/*
 * Settings panel that fills its labels, language list, sliders and toggles from the current
 * profile in SetInfo, and writes changes back through its handler methods. Most handlers store the
 * value in the profile and save it at once; the volume handlers only pass the value to the audio
 * manager. Opening the panel sets the manager's isObjectsNotClick flag and closing it clears the
 * flag. ChangeLang reruns SetInfo so the labels follow the new language.
 */
using mvc;
using Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game
{
    public class SettingPanelView : PanelView
    {
        public Text txtHeader;
        public Text txtSound;
        public Text txtMusic;
        public Text txtSFX;
        public Text txtGame;
        public Text txtControll;
        public Text txtSwipe;
        public Text txtSensa;
        public Text txtEnemyDamage;
        public Text txtNumaDamage;

        public Slider sliderMusicVolume;
        public Slider sliderSFXVolume;
        public Slider sliderSenca;
        public Dropdown langDropList;
        public Toggle chkControlView;
        public Toggle chkEnemyDamageView;
        public Toggle chkNumaDamageView;
        #region Construct        

        public SettingPanelView()
        {
        }
        #endregion
        public void SetInfo()
        {
            Singleton<GameManeger>.Instance.SetText(100, txtHeader);

            Singleton<GameManeger>.Instance.SetText(101, txtSound);
            Singleton<GameManeger>.Instance.SetText(102, txtMusic);
            Singleton<GameManeger>.Instance.SetText(103, txtSFX);

            Singleton<GameManeger>.Instance.SetText(107, txtGame);
            Singleton<GameManeger>.Instance.SetText(104, txtControll);
            Singleton<GameManeger>.Instance.SetText(105, txtSwipe);
            Singleton<GameManeger>.Instance.SetText(106, txtSensa);
            Singleton<GameManeger>.Instance.SetText(108, txtEnemyDamage);
            Singleton<GameManeger>.Instance.SetText(109, txtNumaDamage);

            langDropList.ClearOptions();
            // Options are listed in LangList order, and the selection below uses currentLang.id as
            // the option index, so ids have to match positions in that list.
            List<string> langList = new List<string>();
            foreach (Lang lang in Singleton<GameManeger>.Instance.currentProfile.LangList)
            {
                langList.Add(lang.name);
            }
            langDropList.AddOptions(langList);
            langDropList.value = Singleton<GameManeger>.Instance.currentProfile.currentLang.id;
            sliderMusicVolume.value = Singleton<GameManeger>.Instance.currentProfile.musicVolume;
            sliderSFXVolume.value = Singleton<GameManeger>.Instance.currentProfile.sfxVolume;
            // Sensitivity is kept as an integer in tenths of the slider range: a stored 5 shows as
            // 0.5.
            sliderSenca.value = ((float)Singleton<GameManeger>.Instance.currentProfile.sensitivity / 10.0f);
            // The control toggle is inverted: it is on when controlPanelView is false, which
            // matches OnControlView.
            chkControlView.isOn = !Singleton<GameManeger>.Instance.currentProfile.controlPanelView;
            chkEnemyDamageView.isOn = Singleton<GameManeger>.Instance.currentProfile.viewEnemyDamage;
            chkNumaDamageView.isOn = Singleton<GameManeger>.Instance.currentProfile.viewNumaDamage;
        }
        public override void Close()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = false;
            base.Close();
        }
        public override void Open()
        {
            Singleton<GameManeger>.Instance.isObjectsNotClick = true;
            base.Open();
        }
        #region Function

        public void SetMusicVolume(float value)
        {
            Singleton<GameManeger>.Instance.mainApp.audioManager.SetVolume(value, AudioChannel.Music);
        }
        public void SetSFXVolume(float value)
        {
            Singleton<GameManeger>.Instance.mainApp.audioManager.SetVolume(value, AudioChannel.Sfx);
        }
        public void SetSensitivity(float value)
        {
            // The cast truncates toward zero and the minimum is 1: 0.57 gives 5, and 0.05 gives 0,
            // which is raised to 1.
            int sen = (int)(value * 10.0f);
            if (sen<1)
            {
                sen = 1;
            }
            Log("--------------------------------------------------" + sen, TraceLevel.All);
            // The value goes to the input manager for immediate use and into the profile, which is
            // saved so the value persists.
            Singleton<InputManager>.Instance.SetSensitivity(sen);
            Singleton<GameManeger>.Instance.currentProfile.sensitivity = sen;
            Singleton<GameManeger>.Instance.SaveProfile();
        }
        public void OnControlView()
        {
            // Stored negated, because SetInfo reads it back negated.
            Singleton<GameManeger>.Instance.currentProfile.controlPanelView = !chkControlView.isOn;
            Singleton<GameManeger>.Instance.SaveProfile();
        }
        public void OnViewEnemyDamage()
        {
            Singleton<GameManeger>.Instance.currentProfile.viewEnemyDamage = chkEnemyDamageView.isOn;
            Singleton<GameManeger>.Instance.SaveProfile();
        }
        public void OnViewNumaDamage()
        {
            Singleton<GameManeger>.Instance.currentProfile.viewNumaDamage = chkNumaDamageView.isOn;
            Singleton<GameManeger>.Instance.SaveProfile();
        }
        public void ChangeLang()
        {
            // After the language switches, SetInfo re-localizes this panel and the menu refreshes
            // its own texts.
            Singleton<GameManeger>.Instance.ChangeLang(langDropList.value);
            SetInfo();
            Singleton<GameManeger>.Instance.mainApp.menuController.SetMenuInfo();
        }
        #endregion
    }
}
