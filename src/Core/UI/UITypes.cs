/*
 * Names the two UI view kinds, with the content view numbered zero.
 */
namespace Game.Code.Core.UI {
    public enum UITypes {
        ContentView= 0,
        MapView,
    }


}
