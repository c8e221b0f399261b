using UnityEngine;

namespace Game.Code.Core.UI.UIScripts
{
    /// <summary>
    /// Umožňuje zapojení do handleru, který zpravidla stojí u uvedení okna.
    /// Používá message systém unity.
    /// </summary>
    public class UIObject :MonoBehaviour
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        protected bool _move = true;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public virtual void Awake()
        {
        }

        /// <summary>
        /// Objects with _move registered here are removed on destroy. The IsNull check skips
        /// removal once the controller is gone.
        /// </summary>
        void Start()
        {
            if (_move)
                UIController.GetInstance().AddUIObject(this);
        }

        void Update()
        {
        }

        void OnDestroy()
        {
            if (_move && !UIController.IsNull) UIController.Instance.RemoveUIObject(this);
        }
    }
}
