using Libs;
using Game.Code.Core.Content.Characters;
using Game.Code.Core.Content;
using Game.Code.Core.Content.Characters.Ext;
using Game.Code.Core.Content.Places;
using Game.Code.Core.Content.Places.Album;
using Game.Code.Core.Content.ShopItems;
using Game.Code.Core.Content.Weather;
using Game.Code.Core.Content.Weather.WeatherTypes;
using Game.Code.Core.UI;
using Game.Code.Core.UI.UIScripts;
using Game.Code.Core.UI.UIScripts.Table;
using SoundEffects;
using UnityEngine;
namespace Game.Code.Core.AppData{public static class ApplicationData{private static  bool _wasInitialized;private static  bool _isTutorial;private static  int _applicationExecutions=-1;private static  int _reviewsAsked=-1;private static  string _persistentDataPath;public static  int ApplicationExecutions{get{EnsureInitialization();return _applicationExecutions;}private set{_applicationExecutions=value;PlayerPrefs.SetInt("ApplicationExecutions",_applicationExecutions);}}public static  int ReviewsAsked{get{if(_reviewsAsked==-1){_reviewsAsked=PlayerPrefs.GetInt("ReviewsAsked");}return _reviewsAsked;}private set{_reviewsAsked=value;PlayerPrefs.SetInt("ReviewsAsked",value);}}public static  bool IsTutorial{get{EnsureInitialization();return _isTutorial;}set{_isTutorial=value;PlayerPrefs.SetInt("TutorialDone",_isTutorial?0:1);}}public static  string persistentDataPath{get{EnsureInitialization();return _persistentDataPath;}}private static  void EnsureInitialization(){if(!_wasInitialized){Initialize();}}private static  void Initialize(){_wasInitialized=true;_persistentDataPath=Application.persistentDataPath;ApplicationExecutions=PlayerPrefs.GetInt("ApplicationExecutions");ApplicationExecutions+=1;_isTutorial=(PlayerPrefs.GetInt("TutorialDone")==0&&!GaldaLin.Analytics.AGBuildSettings.Asset.areCheatsEnabled);if((ApplicationExecutions+5)%5==0){ReviewRequest.AskForReview(MonoSingletonPersistent<Localization>.Instance.GetValue("REVIEW-TITLE"),MonoSingletonPersistent<Localization>.Instance.GetValue("REVIEW-MESSAGE"),MonoSingletonPersistent<Localization>.Instance.GetValue("REVIEW-REMIND"),MonoSingletonPersistent<Localization>.Instance.GetValue("REVIEW-RATE"),MonoSingletonPersistent<Localization>.Instance.GetValue("REVIEW-DONT-ASK"),ReviewLink.GetLink());}}}}
