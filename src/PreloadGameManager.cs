/*
 * Prepares first-run state before other scenes. Missing PlayerPrefs settings get defaults and the
 * Facebook SDK is initialised. For a Ukrainian or Russian system language the static Settings
 * texts are replaced with translations, while other languages leave them untouched. While enabled
 * it also listens to BPLNEventListener.checkLauncherApplication and forwards each received string
 * to analytics.
 */
using UnityEngine;

public class PreloadGameManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Each default is written only when its key is absent, so values changed later survive
		// restarts; a new player starts with 10 hints.
		if(!PlayerPrefs.HasKey("HCNT")){
            PlayerPrefs.SetInt("HCNT", 10);
		}
        if (!PlayerPrefs.HasKey("BonusEveryDateState"))
        {
            PlayerPrefs.SetInt("BonusEveryDateState", 1);
        }
        // The volumes and the Music and Sound switches are stored as floats with 1 as the default,
        // so readers must use GetFloat for them.
        if(!PlayerPrefs.HasKey("MusicVolume")){
            PlayerPrefs.SetFloat("MusicVolume", 1);
        }
        if(!PlayerPrefs.HasKey("Music")){
            PlayerPrefs.SetFloat("Music", 1);
        }
        if(!PlayerPrefs.HasKey("SoundVolume")){
            PlayerPrefs.SetFloat("SoundVolume", 1);
        }
        if(!PlayerPrefs.HasKey("Sound")){
            PlayerPrefs.SetFloat("Sound", 1);
        }
        // FB.Init is called with no callbacks, so nothing here waits for the SDK to finish
        // initialising.
        Facebook.Unity.FB.Init();
        // Both language branches set the same sixteen Settings fields, so adding a text means
        // adding it to each branch.
        if(Application.systemLanguage == SystemLanguage.Ukrainian){
            Settings.LANG = "UA";
            Settings.ACCEPT_BUTTON = "OK";
            Settings.CANCEL_BUTTON = "Вiдмiна";
            Settings.CONNECT_TO_SERVER = "Пiдключння до серверу...";
            Settings.CONNECT_TO_ROOM  = "Пiдключення до кiмнати...";
            Settings.ERROR_CONNECT_TO_SERVER = "Не можу пiдключитися до серверу\r\nПеревiрте Iнтернет З'єднання";
            Settings.ERROR_CONNECT_TO_ROOM  = "Не можу пiдключитися до кiмнати";
            Settings.NO_INTERNET = "Перевiрте Iнтернет З'єднання!";
            Settings.CONNECT_TO_GAME_SERVER = "Пiдключення до гри...";
            Settings.FIFTEEN_TITLE = "Солiтер П'ятнадцять";
            Settings.FB_LOGIN_SUCCESS = "Логiн за допомогою Facebook вдалий";    
            Settings.REGISTER_SUCCESS = "Реєстрацiя вдала";
            Settings.FB_REGISTER_PRIZE = "Ви отримали 100 натякiв за Facebook реєстрацiю";
            Settings.LOGIN_TITLE = "Логiн пустий";
            Settings.EMPTY_LOGIN_MESSAGE = "Логiн не може бути пустим\nБудь-ласка, введiть логiн";
            Settings.TO_LONG_LOGIN_MESSAGE = "Логiн занадто довгий\nБудь-ласка, виберiть коротший логiн";
        }
        else if (Application.systemLanguage == SystemLanguage.Russian)
        {
            Settings.LANG = "RU";
            Settings.ACCEPT_BUTTON = "OK";
            Settings.CANCEL_BUTTON = "Отмена";
            Settings.CONNECT_TO_SERVER = "Соединение с сервером...";
            Settings.CONNECT_TO_ROOM  = "Соединение с комнатой...";
            Settings.ERROR_CONNECT_TO_SERVER = "Не могу подключиться к серверу\r\nПроверьте интернет подключения";
            Settings.ERROR_CONNECT_TO_ROOM  = "Не могу подключиться к комнате";
            Settings.NO_INTERNET = "Проверьте Интернет Соединение!";
            Settings.CONNECT_TO_GAME_SERVER = "Подключение к игре...";
            Settings.FIFTEEN_TITLE = "Пасьянс Пятнадцать";
            Settings.FB_LOGIN_SUCCESS = "Логин с помощью Facebook успешный";
            Settings.REGISTER_SUCCESS = "Регистрация успешна";
            Settings.FB_REGISTER_PRIZE = "Вы получили 100 советов за Facebook регистрацию";
            Settings.LOGIN_TITLE = "Логин Пустой";
            Settings.EMPTY_LOGIN_MESSAGE = "Логин не может быть пустым\nПожалуйста, введите логин";
            Settings.TO_LONG_LOGIN_MESSAGE = "Логин слишком длинный\nПожалуйста, выберите логин покороче";
        }
	}

    void OnEnable ()
    {
        // Subscribing on enable and removing on disable keeps the static event from calling this
        // object after it is disabled or destroyed.
        BPLNEventListener.checkLauncherApplication += CheckLauncher;
    }

    void OnDisable ()
    {
        BPLNEventListener.checkLauncherApplication -= CheckLauncher;
    }

    void CheckLauncher(string data)
    {
        // The received string is passed as the second analytics argument and is also printed to
        // the console.
        CGoogleAnalytics.LogEvent("PRELOAD", data, "START_GAME", 1);
        print("data: " + data);
    }
}
