// Stand-in for TextMesh Pro (TMPro): text components, input field, dropdown, font asset and enums; they hold their values, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Comments on this stub only mark where it differs from the real package: the real package
    /// measures and draws text from font and glyph data, which this stub does not do.
    /// </summary>
    [Flags] public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264, TopFlush = 272, TopGeoAligned = 288,
        Left = 513, Center = 514, Right = 516, Justified = 520, Flush = 528, CenterGeoAligned = 544,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032, BottomFlush = 1040, BottomGeoAligned = 1056,
        BaselineLeft = 2049, Baseline = 2050, BaselineRight = 2052, BaselineJustified = 2056, BaselineFlush = 2064, BaselineGeoAligned = 2080,
        MidlineLeft = 4097, Midline = 4098, MidlineRight = 4100, MidlineJustified = 4104, MidlineFlush = 4112, MidlineGeoAligned = 4128,
        CaplineLeft = 8193, Capline = 8194, CaplineRight = 8196, CaplineJustified = 8200, CaplineFlush = 8208, CaplineGeoAligned = 8224, Converted = 65535
    }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public enum TextWrappingModes { NoWrap, Normal, PreserveWhitespace, PreserveWhitespaceNoWrap }

    [Serializable]
    public struct VertexGradient
    {
        public Color topLeft, topRight, bottomLeft, bottomRight;
        public VertexGradient(Color color) { topLeft = topRight = bottomLeft = bottomRight = color; }
        public VertexGradient(Color color0, Color color1, Color color2, Color color3) { topLeft = color0; topRight = color1; bottomLeft = color2; bottomRight = color3; }
    }

    public abstract class TMP_Asset : ScriptableObject { public int hashCode; public Material material; }
    public class TMP_FontAsset : TMP_Asset
    {
        public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
        public Font sourceFontFile;
        /// <summary>
        /// Always true in this stub. The real font asset reports false when the character is
        /// missing from its character table and fallbacks.
        /// </summary>
        public bool HasCharacter(char character) => true;
        /// <summary>
        /// The stub only records the source font and name, and gives no atlas or material. The real
        /// call builds a dynamic atlas texture and material.
        /// </summary>
        public static TMP_FontAsset CreateFontAsset(Font font) => new TMP_FontAsset { sourceFontFile = font, name = font != null ? font.name : "" };
    }
    public class TMP_SpriteAsset : TMP_Asset { }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public virtual string text { get => m_text; set { if (m_text == value) return; m_text = value ?? string.Empty; SetVerticesDirty(); } }
        public TMP_FontAsset font { get; set; }
        public virtual Material fontSharedMaterial { get; set; }
        /// <summary>
        /// Returns the shared material itself. The real property hands back a per-instance copy, so
        /// edits here also reach every other text that shares it.
        /// </summary>
        public virtual Material fontMaterial { get => fontSharedMaterial; set => fontSharedMaterial = value; }
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; } = 18f;
        public float fontSizeMax { get; set; } = 72f;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        /// <summary>
        /// The mode is kept only as the wrap flag. PreserveWhitespace reads back as Normal and
        /// PreserveWhitespaceNoWrap as NoWrap, whereas the real component keeps the mode as set.
        /// </summary>
        public TextWrappingModes textWrappingMode { get => enableWordWrapping ? TextWrappingModes.Normal : TextWrappingModes.NoWrap; set => enableWordWrapping = value == TextWrappingModes.Normal || value == TextWrappingModes.PreserveWhitespace; }
        public TextOverflowModes overflowMode { get; set; }
        public bool isRightToLeftText { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public int maxVisibleWords { get; set; } = 99999;
        public int maxVisibleLines { get; set; } = 99999;
        public float characterSpacing { get; set; }
        public float wordSpacing { get; set; }
        public float lineSpacing { get; set; }
        public float paragraphSpacing { get; set; }
        public Vector4 margin { get; set; }
        public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
        public Color32 outlineColor { get; set; } = new Color32(0, 0, 0, 255);
        public float outlineWidth { get; set; }
        public bool enableVertexGradient { get; set; }
        public VertexGradient colorGradient { get; set; }
        public TMP_SpriteAsset spriteAsset { get; set; }
        public bool autoSizeTextContainer { get; set; }
        /// <summary>
        /// Always false in this stub, and firstOverflowCharacterIndex is always -1. The real
        /// component reports overflow after layout.
        /// </summary>
        public bool isTextOverflowing => false;
        public int firstOverflowCharacterIndex => -1;
        public virtual float preferredWidth => GetPreferredValues(m_text).x;
        public virtual float preferredHeight => GetPreferredValues(m_text).y;
        public float renderedWidth => preferredWidth;
        public float renderedHeight => preferredHeight;
        public Vector2 GetPreferredValues() => GetPreferredValues(m_text);
        /// <summary>
        /// Width and height are ignored here. The real overload lays the text out within those
        /// bounds.
        /// </summary>
        public Vector2 GetPreferredValues(float width, float height) => GetPreferredValues(m_text);
        /// <summary>
        /// A rough estimate rather than glyph metrics. Each character counts as half the font size
        /// plus characterSpacing, and each line as 1.2 × fontSize, with margins added. For example,
        /// "ab\nc" at size 36 with no margin gives width 36 and height 86.4.
        /// </summary>
        public Vector2 GetPreferredValues(string text)
        {
            float w = 0f, line = 0f; int lines = 1;
            foreach (var ch in text ?? "") { if (ch == '\n') { lines++; line = 0f; continue; } line += fontSize * 0.5f + characterSpacing; if (line > w) w = line; }
            return new Vector2(w + margin.x + margin.z, lines * fontSize * 1.2f + margin.y + margin.w);
        }
        /// <summary>
        /// Does nothing here. The real call regenerates the mesh and text info.
        /// </summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
        public void SetText(string sourceText, bool syncTextInputBox = true) => text = sourceText;
        public void SetText(string sourceText, float arg0) => text = Format(sourceText, arg0);
        public void SetText(string sourceText, float arg0, float arg1) => text = Format(sourceText, arg0, arg1);
        public void SetText(string sourceText, float arg0, float arg1, float arg2) => text = Format(sourceText, arg0, arg1, arg2);
        public void SetText(System.Text.StringBuilder sourceText) => text = sourceText?.ToString();
        static string Format(string s, params float[] args)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '{' && i + 2 < s.Length)
                {
                    int end = s.IndexOf('}', i);
                    if (end > i)
                    {
                        var parts = s.Substring(i + 1, end - i - 1).Split(':');
                        if (int.TryParse(parts[0], out int k) && k < args.Length)
                        {
                            int dec = parts.Length > 1 && int.TryParse(parts[1], out int d) ? d : 0;
                            sb.Append(args[k].ToString("F" + dec, System.Globalization.CultureInfo.InvariantCulture)); i = end; continue;
                        }
                    }
                }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Strips every angle-bracket span, whether or not it is a recognized tag and whatever
        /// richText is set to. The real component keeps text that is not a valid tag.
        /// </summary>
        public string GetParsedText() => System.Text.RegularExpressions.Regex.Replace(m_text, "<[^>]*>", "");
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { public int sortingOrder { get; set; } }

    public class TMP_InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum CharacterValidation { None, Digit, Integer, Decimal, Alphanumeric, Name, Regex, EmailAddress, CustomValidator }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }
        [Serializable] public class TextSelectionEvent : UnityEvent<string, int, int> { }
        [Serializable] public class TouchScreenKeyboardEvent : UnityEvent<TouchScreenKeyboard.Status> { }
        [SerializeField] protected string m_Text = string.Empty;
        public RectTransform textViewport;
        public TMP_Text textComponent;
        public Graphic placeholder;
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public LineType lineType { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        public bool readOnly { get; set; }
        public bool richText { get; set; } = true;
        public bool shouldHideMobileInput { get; set; }
        public bool shouldHideSoftKeyboard { get; set; }
        public bool resetOnDeActivation { get; set; } = true;
        public bool restoreOriginalTextOnEscape { get; set; } = true;
        public bool onFocusSelectAll { get; set; } = true;
        public char asteriskChar { get; set; } = '*';
        public float pointSize { get; set; }
        public TMP_FontAsset fontAsset { get; set; }
        public Color caretColor { get; set; } = Color.white;
        public Color selectionColor { get; set; }
        public float caretBlinkRate { get; set; } = 0.85f;
        public int caretWidth { get; set; } = 1;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public TextSelectionEvent onTextSelection { get; set; } = new TextSelectionEvent();
        public TextSelectionEvent onEndTextSelection { get; set; } = new TextSelectionEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public TouchScreenKeyboardEvent onTouchScreenKeyboardStatusChanged { get; set; } = new TouchScreenKeyboardEvent();
        public OnValidateInput onValidateInput { get; set; }
        int m_CharacterLimit, m_Caret;
        public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit); } }
        public bool multiLine => lineType != LineType.SingleLine;
        public bool isFocused { get; private set; }
        /// <summary>
        /// Always null here, because there is no on-screen keyboard.
        /// </summary>
        public TouchScreenKeyboard touchScreenKeyboard => null;
        public bool wasCanceled { get; private set; }
        public int caretPosition { get => m_Caret; set => m_Caret = Mathf.Clamp(value, 0, m_Text.Length); }
        public int stringPosition { get => m_Caret; set => caretPosition = value; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public int selectionStringAnchorPosition { get; set; }
        public int selectionStringFocusPosition { get; set; }
        public virtual string text { get => m_Text; set => SetText(value, true); }
        public void SetTextWithoutNotify(string input) => SetText(input, false);
        protected void SetText(string value, bool sendCallback)
        {
            value ??= string.Empty;
            if (!multiLine) value = value.Replace("\n", "").Replace("\r", "");
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (value == m_Text) return;
            m_Text = value;
            if (m_Caret > m_Text.Length) m_Caret = m_Text.Length;
            if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string(asteriskChar, value.Length) : value;
            if (placeholder != null) placeholder.enabled = value.Length == 0;
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }
        /// <summary>Types one character as the keyboard would (limit, onValidateInput).</summary>
        public void Append(char c)
        {
            if (readOnly) return;
            if (onValidateInput != null) c = onValidateInput(m_Text, m_Caret, c);
            if (c == 0 || (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)) return;
            text = m_Text.Insert(Mathf.Clamp(m_Caret, 0, m_Text.Length), c.ToString());
            m_Caret++;
        }
        /// <summary>
        /// Focus is set at once in this stub. The real field defers activation to its next update.
        /// </summary>
        public void ActivateInputField() { if (!isActiveAndEnabled || !IsInteractable() || isFocused) return; isFocused = true; wasCanceled = false; m_Caret = m_Text.Length; }
        /// <summary>
        /// clearSelection is ignored.
        /// </summary>
        public void DeactivateInputField(bool clearSelection = false) { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }
        public void ForceLabelUpdate() { }
        /// <summary>
        /// shift is ignored in these two methods, so they never extend a selection as the real
        /// field does.
        /// </summary>
        public void MoveTextEnd(bool shift) => m_Caret = m_Text.Length;
        public void MoveTextStart(bool shift) => m_Caret = 0;
        /// <summary>
        /// Only stores the value. The real call also resizes the text component and placeholder.
        /// </summary>
        public void SetGlobalPointSize(float pointSize) => this.pointSize = pointSize;
        public void SetGlobalFontAsset(TMP_FontAsset fontAsset) => this.fontAsset = fontAsset;
        public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); onSelect.Invoke(m_Text); ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); onDeselect.Invoke(m_Text); base.OnDeselect(eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !isFocused) ActivateInputField(); else if (isFocused) { onSubmit.Invoke(m_Text); DeactivateInputField(); } }
    }
}
