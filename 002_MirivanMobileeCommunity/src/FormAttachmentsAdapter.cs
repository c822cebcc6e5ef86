/*
 * Shows a form's attachments as rows with a name, an icon and a delete button. The count and each
 * item are read directly from the view model's Attachments list on every call, so the adapter
 * keeps no copy. Every bind hands the row its attachment together with the view model's delete
 * command. Tapping delete executes that command with whichever attachment the row was bound to
 * last.
 */
using System;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Windows.Input;
using Mirivan.Mobile.Toolkit;

namespace Mirivan.Mobile.eCommunity
{
    public class FormAttachmentsAdapter : RecyclerView.Adapter
    {
        private FormAttachmentsViewModel _viewmodel;

        public FormAttachmentsAdapter (FormAttachmentsViewModel vm)
        {
            _viewmodel = vm;
        }

        public override int ItemCount {
            get {
                return _viewmodel.Attachments.Count;
            }
        }

        public override void OnBindViewHolder (RecyclerView.ViewHolder holder, int position)
        {
            ViewHolder vh = (ViewHolder)holder;
            FormAttachmentViewModel vm = _viewmodel.Attachments [position];
            // The command is passed again on every bind, so the holder always uses the view
            // model's current DeleteAttachmentCommand.
            vh.ConfigureWithViewModel(vm, _viewmodel.DeleteAttachmentCommand);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
        {
            var v = LayoutInflater.From (parent.Context).Inflate (Resource.Layout.adapter_form_attachment, null);
            return new ViewHolder (v);
        }
    }

    public class ViewHolder : RecyclerView.ViewHolder
    {
        private ICommand _deleteAttachmentCommand;
        private FormAttachmentViewModel _viewModel;

        public TextView TitleTextView { get; private set; }
        public ImageView IconImageView { get; private set; }
        public ImageButton DeleteImageButton { get; private set; }

        public ViewHolder (View itemView) : base (itemView)
        {
            // The root is made clickable; the only handler attached in this file is on the delete
            // button.
            itemView.Clickable = true;

            TitleTextView = itemView.FindViewById<TextView> (Resource.Id.title_textview);
            IconImageView = itemView.FindViewById<ImageView> (Resource.Id.icon_imageview);
            DeleteImageButton = itemView.FindViewById<ImageButton> (Resource.Id.delete_imagebutton);
        }

        public ViewHolder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
        {
        }
            
        public void ConfigureWithViewModel(FormAttachmentViewModel attachment, ICommand deleteAttachmentCommand)
        {
            _viewModel = attachment;
            _deleteAttachmentCommand = deleteAttachmentCommand;

            TitleTextView.Text = attachment.Name;
            ImageViewTool.SetImageCVImage(attachment.Icon, IconImageView, null);   
            // Removing the handler before adding it keeps exactly one subscription however often
            // the holder is rebound, so one tap executes the command once.
            DeleteImageButton.Click -= DeleteImageButton_Click;
            DeleteImageButton.Click += DeleteImageButton_Click;
        }

        /// <summary>
        /// Reads the fields set by the latest ConfigureWithViewModel, so a recycled row deletes the
        /// attachment it now shows. It does nothing if no command was supplied.
        /// </summary>
        void DeleteImageButton_Click (object sender, EventArgs e)
        {
            if (_deleteAttachmentCommand != null)
                _deleteAttachmentCommand.Execute (_viewModel);
        }
    }
}
