// Namespaces that files import but that hold nothing the game uses.
namespace Game.Code.Core.AppData.Management { }
namespace Game.Code.Core.Content.Currencies { }
namespace Game.Code.Core.Content.Spawners { }
namespace Game.Code.Core.Content.States { }
namespace Game.Code.Core.Content.Weather.WeatherTypes { }
namespace Game.Code.Core.UI.UIScripts.Spinner { }
namespace Game.Code.Core.UI.UIScripts.Table.Items { }
namespace SDL { }
