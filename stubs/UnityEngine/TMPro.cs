// Stand-in for TextMesh Pro's TMPro namespace (TMP_Text, TextMeshProUGUI, TMP_InputField), only what
// the hub's scripts use. Not TextMesh Pro's code: nothing is drawn; stubs/Player prints the texts.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        #region Variables
        public enum ContentType
        {
            Standard,
            Password
        }

        private string value = "";
        public int caretPosition;
        public ContentType contentType;
        public UnityEvent<string> onSelect = new UnityEvent<string>();

        /// <summary>
        /// Stand-in only: what the field's label shows, stars for a password.
        /// </summary>
        public string shownText { get; private set; } = "";
        #endregion

        #region Methods
        public string text
        {
            get { return value; }
            set
            {
                this.value = value ?? "";
                ForceLabelUpdate();
            }
        }

        public override void Select()
        {
            base.Select();
            onSelect.Invoke(value);
        }

        /// <summary>
        /// Redraws the label; a new content type shows only after this or a new text.
        /// </summary>
        public void ForceLabelUpdate()
        {
            shownText = contentType == ContentType.Password ? new string('*', value.Length) : value;
        }
        #endregion
    }
}
