/*
 * Shows a form entry page as one flat list: a header image, a description, a see-attachments row,
 * one row per attachment button, one row per form field and a footer image. The item count is
 * fixed in the constructor from the lengths of the view model's field and attachment-button
 * arrays. GetItemViewType maps each absolute position onto a section and, for fields, onto the
 * field's runtime type. OnCreateViewHolder builds the matching holder, and OnBindViewHolder
 * repeats the same position arithmetic to index into AttachmentButtons or FieldEntries. Field rows
 * place a type-specific editor inside a shared base layout that carries the label and help text.
 */
using System;
using Android.Widget;
using Android.Views;
using Android.Support.V7.Widget;
using Android.OS;
using Android.Runtime;
using System.ComponentModel;
using System.Linq;
using Android.Graphics;
using ReactiveUI;
using Mirivan.Mobile.Toolkit;
using System.Reactive.Disposables;

namespace Mirivan.Mobile.eCommunity
{
    public class FormEntryPageAdapter : RecyclerView.Adapter
    {
        private FormEntryPageViewModel _viewmodel;
        /// <summary>
        /// Computed only by CalculateItemCount from the constructor, and left at 0 when the view
        /// model is null.
        /// </summary>
        private int _itemCount;

        public FormEntryPageAdapter (FormEntryPageViewModel vm)
        {
            _viewmodel = vm;
            CalculateItemCount ();
        }

        /// <summary>
        /// Returned by GetItemViewType and switched on in both create and bind. An unrecognised
        /// field type yields -1, which has no constant and falls to the create default.
        /// </summary>
        public const int VIEW_TYPE_HEADER = 0;
        public const int VIEW_TYPE_FOOTER = 1;
        public const int VIEW_TYPE_DESCRIPTION = 2;
        public const int VIEW_TYPE_SEE_ATTACHMENTS_BUTTON = 3;
        public const int VIEW_TYPE_ATTACHMENT_BUTTON = 4;
        public const int VIEW_TYPE_FIELD_TEXT = 5;
        public const int VIEW_TYPE_FIELD_DROP_DOWN_LIST = 6;
        public const int VIEW_TYPE_FIELD_LABEL = 7;
        public const int VIEW_TYPE_FIELD_SEPARATOR = 8;
        public const int VIEW_TYPE_FIELD_TEXT_AREA = 9;
        public const int VIEW_TYPE_FIELD_DATE = 10;

        public override int ItemCount {
            get {
                return _itemCount;
            }
        }

        /// <summary>
        /// The view type is derived from the position again, and each cast below relies on
        /// OnCreateViewHolder having built the holder for that same type.
        /// </summary>
        public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
        {
            int viewType = GetItemViewType(position);
            switch (viewType) {
                case FormEntryPageAdapter.VIEW_TYPE_HEADER:
                {
                    var vh = (HeaderAndFooterViewHolder)holder;
                    ImageViewTool.SetImageCVImage(_viewmodel.HeaderImageViewModel.Image, vh.ImageView, null);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_FOOTER:
                {
                    var vh = (HeaderAndFooterViewHolder)holder;
                    ImageViewTool.SetImageCVImage(_viewmodel.FooterImageViewModel.Image, vh.ImageView, null);
                    break;
                }

                case FormEntryPageAdapter.VIEW_TYPE_DESCRIPTION:
                {
                    var vh = (DescriptionViewHolder)holder;
                    vh.TextView.Text = _viewmodel.Description;
                    break;
                }

                case FormEntryPageAdapter.VIEW_TYPE_SEE_ATTACHMENTS_BUTTON:
                {
                    var vh = (SeeAttachmentsButtonViewHolder)holder;
                    // With no attachment buttons, the row stays in the list but its text is
                    // hidden.
                    if (_viewmodel.AttachmentButtons == null || _viewmodel.AttachmentButtons.Count() == 0)
                    {
                        vh.TextView.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        vh.TextView.Visibility = ViewStates.Visible;
                        vh.TextView.Text = _viewmodel.SeeAttachmentsButtonText;
                    }
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_ATTACHMENT_BUTTON:
                {
                    var vh = (AttachmentViewHolder)holder;
                    // Attachment rows start at position 3, so position 3 binds button 0 and
                    // position 4 binds button 1.
                    ButtonViewModel vm = _viewmodel.AttachmentButtons [GetAttachmentButtonPositionWithAbsolutePosition(position)];
                    vh.ConfigureWithViewModel (vm);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_TEXT:
                {
                    var vh = (FieldTextViewHolder)holder;
                    // GetItemViewType picked this type from the same entry's runtime type, so the
                    // as-cast matches the field it indexes.
                    FormFieldTextEntryViewModel field = _viewmodel.FieldEntries [GetFieldPositionWithAbsolutePosition(position)] as FormFieldTextEntryViewModel;
                    vh.ConfigureTextViewWithViewModel (field);
                    break;
                }
                
                // Text areas reuse the plain-text holder and its configure method; only the view
                // model type differs.
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_TEXT_AREA:
                {
                    var vh = (FieldTextViewHolder)holder;
                    FormFieldTextAreaEntryViewModel field = _viewmodel.FieldEntries [GetFieldPositionWithAbsolutePosition(position)] as FormFieldTextAreaEntryViewModel;
                    vh.ConfigureTextViewWithViewModel (field);
                    break;
                }

                case FormEntryPageAdapter.VIEW_TYPE_FIELD_DROP_DOWN_LIST:
                {
                    var vh = (FieldDropDownListViewHolder)holder;
                    FormFieldDropDownListEntryViewModel field = _viewmodel.FieldEntries [GetFieldPositionWithAbsolutePosition(position)] as FormFieldDropDownListEntryViewModel;
                    vh.ConfigureSpinnerWithViewModel (field);
                    break;
                }
                
                // A label needs no editor, only its text, so it is shown in the plain description
                // holder with black text.
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_LABEL:
                {
                    var vh = (DescriptionViewHolder)holder;
                    vh.TextView.Text = _viewmodel.FieldEntries [GetFieldPositionWithAbsolutePosition(position)].Label;
                    break;
                }

                case FormEntryPageAdapter.VIEW_TYPE_FIELD_DATE:
                {
                    var vh = (FieldDateViewHolder)holder;
                    FormFieldDateViewModel field = _viewmodel.FieldEntries [GetFieldPositionWithAbsolutePosition(position)] as FormFieldDateViewModel;
                    vh.ConfigureDateViewWithViewModel (field);
                    break;
                }
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
        {
            // Each call gets its own layout params; they are applied only to the image and text
            // views built directly in code.
            RecyclerView.ViewHolder vh = null;
            
            // Shared by the image and text items. Match-parent width with wrap-content height.
            RecyclerView.LayoutParams lp = new RecyclerView.LayoutParams (RecyclerView.LayoutParams.MatchParent, RecyclerView.LayoutParams.WrapContent);
            
            LayoutInflater inflater = LayoutInflater.From (parent.Context);
            // The field holders take this view as their root and add their editor into its editor
            // container.
            View baseView = inflater.Inflate (Resource.Layout.adapter_form_field_base, null);

            switch (viewType) {
                // Header and footer share one holder; bind decides which image it shows.
                case FormEntryPageAdapter.VIEW_TYPE_HEADER:
                case FormEntryPageAdapter.VIEW_TYPE_FOOTER:
                {
                    var iv = new ImageView (parent.Context);
                    iv.LayoutParameters = lp;
                    vh = new HeaderAndFooterViewHolder (iv);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_DESCRIPTION:
                {
                    var tv = new TextView (parent.Context);
                    tv.LayoutParameters = lp;
                    vh = new DescriptionViewHolder (tv);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_SEE_ATTACHMENTS_BUTTON:
                {
                    var v = inflater.Inflate(Resource.Layout.adapter_form_see_attachments_button, null);
                    vh = new SeeAttachmentsButtonViewHolder(v);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_ATTACHMENT_BUTTON:
                {
                    var v = inflater.Inflate (Resource.Layout.adapter_form_attachment_button, null);
                    vh = new AttachmentViewHolder (v);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_TEXT:
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_TEXT_AREA:
                {
                    var subView = inflater.Inflate (Resource.Layout.adapter_form_field_text, null);
                    vh = new FieldTextViewHolder (baseView, subView);
                    break;
                }

                case FormEntryPageAdapter.VIEW_TYPE_FIELD_DROP_DOWN_LIST:
                {
                    // Created in code rather than inflated; the holder also receives the context.
                    var spinner = new Spinner(parent.Context);
                    vh = new FieldDropDownListViewHolder(baseView, spinner, parent.Context);
                    break;
                }
                
                case FormEntryPageAdapter.VIEW_TYPE_FIELD_DATE:
                {
                    var subView = inflater.Inflate (Resource.Layout.adapter_form_field_date, null);
                    vh = new FieldDateViewHolder (baseView, subView);
                    break;
                }

                // Label, separator and unknown field types fall back to a plain text row; only a
                // label's binding fills it.
                default:
                {
                    var tv = new TextView (parent.Context);
                    tv.LayoutParameters = lp;
                    vh = new DescriptionViewHolder (tv);
                    break;
                }
            }
            
            return vh;
        }

        /// <summary>
        /// With 2 attachment buttons and 3 fields the count is 9. Position 0 is the header, 1 the
        /// description, 2 the see-attachments row, 3 and 4 are buttons, 5 to 7 are fields 0 to 2,
        /// and 8 is the footer.
        /// </summary>
        public override int GetItemViewType (int position)
        {
            int viewType = -1;
            
            // header view
            if (position == 0) {
                viewType = VIEW_TYPE_HEADER;
            }
            // footer view
            else if (position == _itemCount - 1) {
                // This is tested before positions 1 and 2. The smallest non-zero count is 4, which
                // puts the footer at 3, so it never overlaps the fixed rows.
                viewType = VIEW_TYPE_FOOTER;
            } else if (position == 1) {
                // description text view
                viewType = VIEW_TYPE_DESCRIPTION;
            } else if (position == 2) {
                // see attachments button
                viewType = VIEW_TYPE_SEE_ATTACHMENTS_BUTTON;
            } else if (3 <= position && position <= 2 + _viewmodel.AttachmentButtons.Length) {
                // attachments button
                viewType = VIEW_TYPE_ATTACHMENT_BUTTON;
            } else {
                // fields
                int fieldIndex = GetFieldPositionWithAbsolutePosition (position);
                // Reached only for positions between the last attachment button and the footer, so
                // the index ranges from 0 to FieldEntries.Length - 1.
                FormFieldEntryViewModel field = _viewmodel.FieldEntries [fieldIndex];
                // Tested in this order, and the first match wins. A field that matches none of
                // these leaves the type at -1.
                if (field is FormFieldTextEntryViewModel) {
                    viewType = VIEW_TYPE_FIELD_TEXT;
                } else if (field is FormFieldDropDownListEntryViewModel) {
                    viewType = VIEW_TYPE_FIELD_DROP_DOWN_LIST;
                } else if (field is FormFieldLabelEntryViewModel) {
                    viewType = VIEW_TYPE_FIELD_LABEL;
                } else if (field is FormFieldSeparatorEntryViewModel) {
                    viewType = VIEW_TYPE_FIELD_SEPARATOR;
                } else if (field is FormFieldTextAreaEntryViewModel) {
                    viewType = VIEW_TYPE_FIELD_TEXT_AREA;
                } else if (field is FormFieldDateViewModel) {
                    viewType = VIEW_TYPE_FIELD_DATE;
                }
            }

            return viewType;
        }

        /// <summary>
        /// Subtracts the three rows above the buttons, so absolute position 3 becomes button index
        /// 0.
        /// </summary>
        public int GetAttachmentButtonPositionWithAbsolutePosition (int absPosition)
        {
            return absPosition - HEADER_SIZE;
        }

        /// <summary>
        /// Counts the header, description and see-attachments rows that come before the attachment
        /// buttons; the footer is added separately in CalculateItemCount.
        /// </summary>
        const int HEADER_SIZE = 3;

        private int GetFieldPositionWithAbsolutePosition (int absPosition)
        {
            // With 2 attachment buttons, absolute position 5 gives 5 - 3 - 2 = field 0.
            int fieldIndex = absPosition - HEADER_SIZE - _viewmodel.AttachmentButtons.Length;
            return fieldIndex;
        }

        private void CalculateItemCount ()
        {
            // calibrate item count
            if (_viewmodel != null) {
                // Total = fields + the three leading rows + the footer + attachment buttons. For
                // example, 3 + 3 + 1 + 2 = 9.
                _itemCount = 0;
                
                // field views: fields
                _itemCount += _viewmodel.FieldEntries.Length;
                // other views: header, footer, description view, "see attachments" button
                _itemCount += HEADER_SIZE + 1;
                // attachment buttons
                _itemCount += _viewmodel.AttachmentButtons.Length;
            }
        }
    }

    /// <summary>
    /// The ImageView is itself the item view; header and footer differ only in the image bound to
    /// it.
    /// </summary>
    public class HeaderAndFooterViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; protected set; }

        public HeaderAndFooterViewHolder(ImageView itemView) : base(itemView)
        {
            ImageView = itemView;
            // CenterCrop fills the row's width and crops any overflow, and adjusting view bounds
            // lets the height follow the image's aspect ratio.
            ImageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            ImageView.SetAdjustViewBounds(true);
        }

        public HeaderAndFooterViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    /// <summary>
    /// Used for the description, labels, separators and unknown field types. Its text is always
    /// drawn in black.
    /// </summary>
    public class DescriptionViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextView { get; protected set; }

        public DescriptionViewHolder(TextView itemView) : base(itemView)
        {
            TextView = itemView;
            TextView.SetTextColor(Color.Black);
        }

        public DescriptionViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class SeeAttachmentsButtonViewHolder : RecyclerView.ViewHolder
    {
        public TextView TextView { get; protected set; }

        /// <summary>
        /// Marks the root clickable and finds its single text view by id.
        /// </summary>
        public SeeAttachmentsButtonViewHolder(View itemView) : base(itemView)
        {
            itemView.Clickable = true;
            TextView = itemView.FindViewById<TextView>(Resource.Id.textview);
            TextView.SetTextColor(Color.Black);
        }

        public SeeAttachmentsButtonViewHolder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }
    }

    public class AttachmentViewHolder : RecyclerView.ViewHolder
    {
        public ImageView ImageView { get; protected set; }

        public TextView TitleTextView { get ; set ; }

        public TextView SubtitlteTextView { get; set; }

        /// <summary>
        /// Assigning a new Disposable to a SerialDisposable disposes the one it held, so each
        /// holder keeps at most one live subtitle subscription.
        /// </summary>
        private readonly SerialDisposable _subtitleSubscription = new SerialDisposable ();

        public AttachmentViewHolder (View itemView) : base (itemView)
        {
            ImageView = itemView.FindViewById<ImageView> (Resource.Id.icon_imageview);
            TitleTextView = itemView.FindViewById<TextView> (Resource.Id.title_textview);
            SubtitlteTextView = itemView.FindViewById<TextView> (Resource.Id.subtitle_textview);
            TitleTextView.SetTextColor(Color.Black);
            SubtitlteTextView.SetTextColor(Color.Black);
        }

        public AttachmentViewHolder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }

        public void ConfigureWithViewModel (ButtonViewModel vm)
        {
            ImageViewTool.SetImageCVImage (vm.Icon.Image, ImageView, null);
            TitleTextView.Text = vm.Title;
            if (vm is SubtitleButtonViewModel) {
                SubtitlteTextView.Visibility = ViewStates.Visible;
                // Rebinding replaces the previous model's subtitle stream, so a reused row stops
                // showing the text of the button it displayed before.
                _subtitleSubscription.Disposable = (vm as SubtitleButtonViewModel).SubtitleObs.Subscribe (s => {
                    SubtitlteTextView.Text = s;
                });
            } else {
                // Setting null disposes any subtitle subscription from an earlier bind before the
                // view is hidden.
                _subtitleSubscription.Disposable = null;
                SubtitlteTextView.Visibility = ViewStates.Gone;
            }
        }
    }

    /// <summary>
    /// Shared base for editor rows: the base layout provides the label and help text, and each
    /// subclass supplies its editor view.
    /// </summary>
    public abstract class FieldViewHolder : RecyclerView.ViewHolder
    {
        public TextView LabelTextView { get; protected set; }
        public TextView HelpTextTextView { get; protected set; }

        public FieldViewHolder (View baseView, View fieldView) : base (baseView)
        {
            LabelTextView = baseView.FindViewById<TextView> (Resource.Id.label_textview);
            HelpTextTextView = baseView.FindViewById<TextView> (Resource.Id.helptext_textview);
            FrameLayout editorContainer = baseView.FindViewById<FrameLayout> (Resource.Id.editor_container);
            // The editor becomes a child of the base layout's editor container, so label, help
            // text and editor scroll together as one item.
            editorContainer.AddView (fieldView);
            LabelTextView.SetTextColor(Color.Black);
            HelpTextTextView.SetTextColor(Color.Black);
        }

        /// <summary>
        /// Sets only the shared label and help text; the editor added in the constructor is left
        /// untouched here.
        /// </summary>
        protected void ConfigureViewWithViewModel (FormFieldEntryViewModel field)
        {
            LabelTextView.Text = field.Label;
            HelpTextTextView.Text = field.HelpText;
        }
    }
}
