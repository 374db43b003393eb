/*
 * Drives a text-slot editor panel: the user types into a TextMeshPro input field and adjusts font,
 * size, case, style flags, colours and alignment, and each change is applied live to the input
 * field itself. Show picks the mode from a TextEditPageArg. In create mode ResetPageData restores
 * the defaults captured in Awake; in edit mode SetPageDataWithTextModel copies an existing
 * TextSlotModel into the field and syncs the controls without firing their listeners. On confirm
 * the field's state is read back and either sent as a new model through TextSlotNetApi.Add or
 * pushed into the existing slot's controller and sent through Update.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// A BasePage that PageManager loads and shows with a TextEditPageArg. Hiding only deactivates
    /// its GameObject and does not destroy it, so field values persist between showings until Show
    /// overwrites them.
    /// </summary>
    public class EditTextPage : BasePage
    {
        /// <summary>
        /// Key used with PageManager to load or unload this page.
        /// </summary>
        public const string PageName = "EditTextPage";
        
        /// <summary>
        /// The editing surface and live preview. Style, size, colour and alignment go on its
        /// textComponent, the font goes on its fontAsset, and the background colour goes on the
        /// Image on its own GameObject. OnConfirm reads all of them back from here.
        /// </summary>
        public TMP_InputField inputField;

        /// <summary>
        /// Filled in Awake with one FontDropdownOption per entry of availableFontList, so each
        /// option's text is a font asset name and the option can be cast back to reach the asset.
        /// </summary>
        public Dropdown fontDropdown;
        /// <summary>
        /// Filled in Awake with the even sizes 10 to 128 as text, which the handlers parse back
        /// into numbers.
        /// </summary>
        public Dropdown fontSizeDropdown;
        
        public Button uppercaseBtn;
        public Button lowercaseBtn;
        
        public Toggle boldToggle;
        public Toggle italicToggle;
        public Toggle underlineToggle;
        public Toggle strikeThroughToggle;
        
        public Button textColorBtn;
        public Button backgroundColorBtn;

        public Button confirmBtn;
        public Button cancelBtn;

        public Toggle alignLeftHorizToggle;
        public Toggle alignCenterHorizToggle;
        public Toggle alignRightHorizToggle;

        public Toggle alignTopVerticalToggle;
        public Toggle alignCenterVerticalToggle;
        public Toggle alignBottomVerticalToggle;

        /// <summary>
        /// Source of the font dropdown, in list order. Index 0 is the font ResetPageData selects.
        /// Awake reads the option at the dropdown's current value, so the list must not be empty.
        /// </summary>
        public List<TMP_FontAsset> availableFontList;
        
        //目标模型，只用于修改textslot界面的时候使用
        TextSlotModel targetTextSlotModel;

        /// <summary>
        /// Set by OnFontSelected when a different font is chosen. In edit mode, OnConfirm only
        /// sends the font name to the controller when this is true.
        /// </summary>
        private bool isFontAssetChanged;
        /// <summary>
        /// Argument from the latest successful Show. OnConfirm uses its isCreateNew flag and, for
        /// new slots, its parent, space and transform values.
        /// </summary>
        private TextEditPageArg textEditPageArg;
        /// <summary>
        /// Horizontal and vertical halves of the current alignment, stored separately. A toggle on
        /// one axis is ORed with the remembered value of the other axis to form a full
        /// TextAlignmentOptions.
        /// </summary>
        private TMPro._HorizontalAlignmentOptions horizeAlignOpt;
        private TMPro._VerticalAlignmentOptions verticalAlignOpt;
        
        /// <summary>
        /// Builds both dropdowns, wires every control to its handler, and then records the input
        /// field's starting look as the defaults ResetPageData restores. The defaults are read
        /// last, from the text component itself. The size dropdown is only moved to index 7 (10 + 7
        /// × 2 = 24) without notify, so the text size itself is not changed by that.
        /// </summary>
        private void Awake()
        {
            List<Dropdown.OptionData> fontDropdownOptionList = new List<Dropdown.OptionData>();
            foreach (var fontItem in availableFontList)
            {
                Dropdown.OptionData optionData = new FontDropdownOption(fontItem);
                fontDropdownOptionList.Add(optionData);
            }
            fontDropdown.ClearOptions();
            fontDropdown.AddOptions(fontDropdownOptionList);
            // The dropdown's value after AddOptions selects which option's asset is applied, so
            // the preview starts in the font the dropdown shows.
            inputField.fontAsset = (fontDropdown.options[fontDropdown.value] as FontDropdownOption).fontAsset;
            
            List<Dropdown.OptionData> fontSizeDropdownOptionList = new List<Dropdown.OptionData>();
            // Stepping by 2 from 10 to 128 inclusive gives 60 entries, where index i holds 10 +
            // 2i.
            for (int i = 10; i <= 128; i += 2)
            {
                fontSizeDropdownOptionList.Add(new Dropdown.OptionData(i.ToString()));
            }
            fontSizeDropdown.ClearOptions();
            fontSizeDropdown.AddOptions(fontSizeDropdownOptionList);
            fontSizeDropdown.SetValueWithoutNotify(7);

            fontDropdown.onValueChanged.AddListener(OnFontSelected);
            fontSizeDropdown.onValueChanged.AddListener(OnFontSizeSelected);
            inputField.onTextSelection.AddListener(OnInputFieldTextSelected);

            uppercaseBtn.onClick.AddListener(OnUpperCase);
            lowercaseBtn.onClick.AddListener(OnLowerCase);
            
            boldToggle.onValueChanged.AddListener(OnBoldValueChanged);
            italicToggle.onValueChanged.AddListener(OnItalicValueChanged);
            underlineToggle.onValueChanged.AddListener(OnUnderlineValueChanged);
            strikeThroughToggle.onValueChanged.AddListener(OnStrkethroughValueChanged);
            
            textColorBtn.onClick.AddListener(OnColorBtnClick);
            backgroundColorBtn.onClick.AddListener(OnBgColorBtnClick);

            alignLeftHorizToggle.onValueChanged.AddListener(OnAlignLHValueChanged);
            alignCenterHorizToggle.onValueChanged.AddListener(OnAlignCHValueChanged);
            alignRightHorizToggle.onValueChanged.AddListener(OnAlignRHValueChanged);

            alignTopVerticalToggle.onValueChanged.AddListener(OnAlignTVValueChanged);
            alignCenterVerticalToggle.onValueChanged.AddListener(OnAlignCVValueChanged);
            alignBottomVerticalToggle.onValueChanged.AddListener(OnAlignBVValueChanged);
            
            confirmBtn.onClick.AddListener(OnConfirm);
            cancelBtn.onClick.AddListener(OnCancel);

            // Captured once per page instance; every later Show in create mode returns to these
            // values.
            defaultTextColor = inputField.textComponent.color;
            defaultBgColor = inputField.GetComponent<Image>().color;
            defultFontStyles = inputField.textComponent.fontStyle;
            defaultTextSize = inputField.textComponent.fontSize;
        }

        /// <summary>
        /// Compares the chosen option's label, which is the font asset name, with the asset
        /// currently on the field. Picking the font already in use therefore neither marks a change
        /// nor reassigns it.
        /// </summary>
        private void OnFontSelected(int value)
        {
            if (fontDropdown.options[value].text != inputField.fontAsset.name)
            { 
                isFontAssetChanged = true;
                inputField.fontAsset = (fontDropdown.options[value] as FontDropdownOption).fontAsset;
            }
        }
        /// <summary>
        /// The option text is one of the numbers written in Awake, for example index 3 parses to
        /// 16, and it is applied straight to the preview.
        /// </summary>
        private void OnFontSizeSelected(int value)
        {
            inputField.textComponent.fontSize = float.Parse(fontSizeDropdown.options[value].text);
        }

        private void OnInputFieldTextSelected(string text, int startPos, int endPos)
        {
        }

        /// <summary>
        /// Converts the whole text using the current culture's rules, not just a selection, and the
        /// result replaces the field text.
        /// </summary>
        private void OnUpperCase()
        {
            inputField.text = inputField.text.ToUpper();
        }
        private void OnLowerCase()
        {
            inputField.text = inputField.text.ToLower();
        }

        /// <summary>
        /// Each style toggle sets or clears only its own FontStyles bit, using OR or AND-NOT, so
        /// any other styles on the text stay. For example, with bold and italic on, unticking bold
        /// leaves italic.
        /// </summary>
        private void OnBoldValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle | FontStyles.Bold;
            }
            else
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle & ~FontStyles.Bold;
            }
        }
        private void OnItalicValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle | FontStyles.Italic;
            }
            else
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle & ~FontStyles.Italic;
            }
        }

        private void OnUnderlineValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle | FontStyles.Underline;
            }
            else
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle & ~FontStyles.Underline;
            }
        }
        private void OnStrkethroughValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle | FontStyles.Strikethrough;
            }
            else
            {
                inputField.textComponent.fontStyle = inputField.textComponent.fontStyle & ~FontStyles.Strikethrough;
            }
        }

        /// <summary>
        /// Opens the colour picker seeded with the current text colour. The callback receives the
        /// chosen colour as an object, so it is cast back to Color before being applied to the
        /// preview.
        /// </summary>
        private void OnColorBtnClick()
        {
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, inputField.textComponent.color,
                obj => { inputField.textComponent.color = (Color) obj; });
        }

        /// <summary>
        /// Same round trip as the text colour, but the colour read and written belongs to the Image
        /// on the input field's GameObject, which acts as the background.
        /// </summary>
        private void OnBgColorBtnClick()
        {
            PageManager.Instance.LoadPage(ColorSelectPage.PageName, inputField.gameObject.GetComponent<Image>().color,
                obj => { inputField.gameObject.GetComponent<Image>().color = (Color) obj; });
        }

        /// <summary>
        /// Only a toggle switching on has any effect; switching off leaves the alignment as it was.
        /// The new horizontal part is stored and ORed with the stored vertical part, so Right with
        /// Top yields TopRight.
        /// </summary>
        private void OnAlignLHValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Left;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;            
            }
        }
        
        private void OnAlignCHValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Center;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;          
            }
        }

        private void OnAlignRHValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Right;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;          
            }
        }
        
        /// <summary>
        /// The vertical handlers store the vertical part and recombine it with the remembered
        /// horizontal part, so Bottom after Left gives BottomLeft.
        /// </summary>
        private void OnAlignTVValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                verticalAlignOpt =  TMPro._VerticalAlignmentOptions.Top;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;          
            }
        }
        
        private void OnAlignCVValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                verticalAlignOpt = TMPro._VerticalAlignmentOptions.Middle;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;          
            }
        }
        
        private void OnAlignBVValueChanged(bool isToggle)
        {
            if (isToggle)
            {
                verticalAlignOpt = TMPro._VerticalAlignmentOptions.Bottom;
                inputField.textComponent.alignment = (TMPro.TextAlignmentOptions)horizeAlignOpt 
                                                     | (TMPro.TextAlignmentOptions)verticalAlignOpt;         
            }
        }

        //每次选择创建文本插槽工具时给界面的原始值
        Color defaultTextColor;
        /// <summary>
        /// Together with defaultTextColor, these hold the values read from the input field in
        /// Awake, which ResetPageData writes back for every new slot.
        /// </summary>
        Color defaultBgColor;
        FontStyles defultFontStyles;
        float defaultTextSize;
        /// <summary>
        /// Puts the preview and the controls into the create-new state. Controls are changed with
        /// the WithoutNotify setters so their handlers do not run while the preview is set
        /// directly. For the same reason, the font at index 0 is selected silently and its asset is
        /// assigned by hand. Font styles are cleared to none.
        /// </summary>
        private void ResetPageData()
        {
            inputField.textComponent.color = defaultTextColor; 
            inputField.gameObject.GetComponent<Image>().color = defaultBgColor;
            inputField.textComponent.fontStyle = 0;
            inputField.textComponent.fontSize = defaultTextSize;
            // This puts the text at top-left, and horizeAlignOpt and verticalAlignOpt are set to
            // match. The next single-axis change therefore combines with TopLeft.
            inputField.textComponent.alignment = TextAlignmentOptions.TopLeft;
            horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Left;
            verticalAlignOpt = TMPro._VerticalAlignmentOptions.Top;
            inputField.text = "";
            
            fontDropdown.SetValueWithoutNotify(0);
            inputField.fontAsset = (fontDropdown.options[0] as FontDropdownOption).fontAsset;
            // Selects the size entry equal to defaultTextSize. Because of the int parse, only a
            // whole even size from 10 to 128 can match, and with no match the dropdown keeps its
            // previous entry.
            for (int i = 0; i < fontSizeDropdown.options.Count; i++)
            {
                if (int.Parse(fontSizeDropdown.options[i].text) == defaultTextSize)
                {
                    fontSizeDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
            // All style toggles start off, matching the cleared font style.
            boldToggle.SetIsOnWithoutNotify(false);
            italicToggle.SetIsOnWithoutNotify(false);
            underlineToggle.SetIsOnWithoutNotify(false);
            strikeThroughToggle.SetIsOnWithoutNotify(false);
            
            alignLeftHorizToggle.SetIsOnWithoutNotify(false);
            alignTopVerticalToggle.SetIsOnWithoutNotify(false);
        }

        /// <summary>
        /// Loads an existing slot's saved values into the preview first, then moves each control to
        /// match without notifying, so no handler rewrites the preview or sets isFontAssetChanged.
        /// </summary>
        private void SetPageDataWithTextModel(TextSlotModel _model)
        {
            inputField.text = _model.content;
            inputField.textComponent.alignment = _model.textAlignOption;
            inputField.textComponent.color = _model.color;
            inputField.gameObject.GetComponent<Image>().color = _model.bgColor;
            inputField.textComponent.fontStyle = _model.fontStyles;
            inputField.textComponent.fontSize = _model.textSize;

            // The font is found by comparing the name saved in the model with the option labels.
            // If no option matches, both the dropdown and the field's font asset keep whatever
            // they had.
            for (int i = 0; i < fontDropdown.options.Count; i++)
            {
                if (fontDropdown.options[i].text == _model.font)
                {
                    fontDropdown.SetValueWithoutNotify(i);
                    inputField.fontAsset = (fontDropdown.options[i] as FontDropdownOption).fontAsset;
                    break;
                }
            }
            // Same matching as in ResetPageData: a size of 24 selects index 7, while 25 matches
            // nothing and leaves the dropdown unchanged even though the preview shows 25.
            for (int i = 0; i < fontSizeDropdown.options.Count; i++)
            {
                if (int.Parse(fontSizeDropdown.options[i].text) == _model.textSize)
                {
                    fontSizeDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
            // Each style toggle mirrors whether its bit is set in the saved styles; a nonzero AND
            // means the bit is present.
            if (((int)_model.fontStyles & (int)FontStyles.Bold) > 0)
            {
                boldToggle.SetIsOnWithoutNotify(true);
            }
            else
            {
                boldToggle.SetIsOnWithoutNotify(false);
            }
            if (((int)_model.fontStyles & (int)FontStyles.Italic) > 0)
            {
                italicToggle.SetIsOnWithoutNotify(true);
            }
            else
            {
                italicToggle.SetIsOnWithoutNotify(false);
            }
            if (((int)_model.fontStyles & (int)FontStyles.Underline) > 0)
            {
                underlineToggle.SetIsOnWithoutNotify(true);
            }
            else
            {
                underlineToggle.SetIsOnWithoutNotify(false);
            }
            if (((int)_model.fontStyles & (int)FontStyles.Strikethrough) > 0)
            {
                strikeThroughToggle.SetIsOnWithoutNotify(true);
            }
            else
            {
                strikeThroughToggle.SetIsOnWithoutNotify(false);
            }

            // The saved alignment is split back into its parts by testing flag bits in the order
            // Left, Center, Right, then Top, Middle, Bottom. The first hit sets the matching
            // toggle and the stored part. An alignment whose part is none of these, such as
            // justified or baseline, hits no branch, logs an error and keeps the previously stored
            // part.
            if (((int)_model.textAlignOption & (int)TMPro._HorizontalAlignmentOptions.Left) > 0)
            {
                alignLeftHorizToggle.SetIsOnWithoutNotify(true);
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Left;
            }
            else if(((int)_model.textAlignOption & (int)TMPro._HorizontalAlignmentOptions.Center) > 0)
            {
                alignCenterHorizToggle.SetIsOnWithoutNotify(true);
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Center;
            }
            else if(((int)_model.textAlignOption & (int)TMPro._HorizontalAlignmentOptions.Right) > 0)
            {
                alignRightHorizToggle.SetIsOnWithoutNotify(true);
                horizeAlignOpt = TMPro._HorizontalAlignmentOptions.Right;
            }
            else
            {
                Debug.LogError("");
            }
            if (((int)_model.textAlignOption & (int)TMPro._VerticalAlignmentOptions.Top) > 0)
            {
                alignTopVerticalToggle.SetIsOnWithoutNotify(true);
                verticalAlignOpt = TMPro._VerticalAlignmentOptions.Top;
            }
            else if(((int)_model.textAlignOption & (int)TMPro._VerticalAlignmentOptions.Middle) > 0)
            {
                alignCenterVerticalToggle.SetIsOnWithoutNotify(true);
                verticalAlignOpt = TMPro._VerticalAlignmentOptions.Middle;
            }
            else if(((int)_model.textAlignOption & (int)TMPro._VerticalAlignmentOptions.Bottom) > 0)
            {
                alignBottomVerticalToggle.SetIsOnWithoutNotify(true);
                verticalAlignOpt = TMPro._VerticalAlignmentOptions.Bottom;
            }
            else
            {
                Debug.LogError("");
            }
        }
        
        /// <summary>
        /// Commits the preview. In create mode it builds a new model from the argument's placement
        /// data and the field's current state, with 0 as the first constructor argument. The mask
        /// page stays up until TextSlotNetApi.Add calls back, and only then is the slot created in
        /// the scene and the mask removed. In edit mode the values go straight into the existing
        /// slot's controller, and its model is then sent through Update. The page hides at once in
        /// both modes, before any network reply.
        /// </summary>
        private void OnConfirm()
        {
            if (textEditPageArg.isCreateNew)
            {
                TextSlotModel model = new TextSlotModel(0, textEditPageArg.parentNetId,
                                                        textEditPageArg.spaceId,
                                                        inputField.text,inputField.textComponent,
                                                        inputField.textComponent.color,
                                                        inputField.gameObject.GetComponent<Image>().color,
                                                        inputField.fontAsset.name, textEditPageArg.parentType,
                                                        textEditPageArg.pos, textEditPageArg.size, textEditPageArg.rot);
                PageManager.Instance.LoadPage<UIMaskPage>(UIMaskPage.PageName, null, null);
                NetApiFactory.GetFactor<TextSlotNetApi>().Add(model,  ()=>
                {
                    PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                    SlotManager.Instance.CreateSlotByModel(model, null, null);
                });
            }
            else
            {
                // targetTextSlotModel was set in Show for edit mode; its controller is cast to
                // TextSlotController to reach the setters.
                TextSlotController controller = targetTextSlotModel.controller as TextSlotController;
                controller.SetTextContent(inputField.text);
                controller.SetFontStyles(inputField.textComponent.fontStyle);
                controller.SetTextColor(inputField.textComponent.color);
                controller.SetBgColor(inputField.gameObject.GetComponent<Image>().color);
                controller.SetAlignment(inputField.textComponent.alignment);
                controller.SetFontSize(inputField.textComponent.fontSize);
                // The font name is written only if the user picked a different font while the page
                // was open.
                if (isFontAssetChanged)
                {
                    controller.SetFontAssetName(inputField.fontAsset.name);
                }
                NetApiFactory.GetFactor<TextSlotNetApi>().Update(controller.GetModel<TextSlotModel>(),
                                                                     () => { });
            }
            
            Hide();
        }
        
        private void OnCancel()
        {
            Hide();
        }

        /// <summary>
        /// A missing or wrong-typed argument is turned away with a tip page, returning before the
        /// page is activated. Otherwise the page is activated and either reset to defaults for a
        /// new slot, or loaded from the target model, which is kept in targetTextSlotModel for
        /// OnConfirm.
        /// </summary>
        public override void Show(object args, Action<object> action)
        {
            textEditPageArg = args as TextEditPageArg;
            if (textEditPageArg == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "文字插槽参数不能为空", null);
                return;
            }
            
            gameObject.SetActive(true);
            if (textEditPageArg.isCreateNew)
            {
                targetTextSlotModel = null;
                ResetPageData();
            }
            else
            {
                targetTextSlotModel = textEditPageArg.operateTarget as TextSlotModel;
                SetPageDataWithTextModel(targetTextSlotModel);
            }

        }

        /// <summary>
        /// Only deactivates the GameObject. Field values, listeners and stored state remain until
        /// the next Show replaces them.
        /// </summary>
        public override void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Dropdown option whose label is the font asset's name and which keeps the asset itself,
        /// so a selected index can be turned back into a TMP_FontAsset by casting the option.
        /// </summary>
        private class FontDropdownOption : Dropdown.OptionData
        {
            public TMP_FontAsset fontAsset;

           public FontDropdownOption(TMP_FontAsset _fontAsset) : base(_fontAsset.name)
            {
                fontAsset = _fontAsset;
                
            }
        }
        
        
    }
}
