using UnityEngine;

namespace Game.Code.Core.Content
{
    /// <summary>
    /// Dataholder and helper for content-object with ID.
    /// Object name must have a number in it - for \eg "Cactus1", where "1" will be used as Identifier (Int)
    /// </summary>
    public class ContentItem : MonoBehaviour
    {
        [SerializeField]
        private Texture2D _texture;
        [SerializeField]
        private string _name = "undefined content name";

        private int _id = -1;


        public string ItemName
        {
            get { return _name; }
        }

        public virtual Texture2D representation
        {
            get { return _texture; }
        }

        /// <summary>
        /// Object must have a number in name: "Cactus1"
        /// </summary>
        public int getId()
        {
            // -1 means not yet parsed. The result is parsed once and cached, including 0 after a
            // failure.
            if (_id == -1)
            {
                // Takes the text from the first digit to the end, e.g. "Cactus12" gives 12. With
                // no digit the whole name is parsed. A failed parse such as "Egg1a" logs an error
                // and leaves 0.
                int firstindex = 0;
                var name = gameObject.name.Replace("(Clone)", string.Empty);
                for (int a = 0; a < name.Length; a++)
                {
                    if (char.IsDigit(name[a]))
                    {
                        firstindex = a;
                        break;
                    }
                }
                string idText = name.Substring(firstindex, name.Length - firstindex);

                _id = 0;
                if (!int.TryParse(idText, out _id))
                {
                    Debug.LogError("Failed to parse ContentItem ID - make sure the name of GameObject is alright: \"" + name + "\"");
                }
            }
            return _id;
        }
    }
}
