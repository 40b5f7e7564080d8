/*
 * Holds the data behind a picture-upload view: one product's pictures, each with its own check,
 * main-picture and URL state, plus counters and messages the view binds to. Most setters raise
 * PropertyChanged with a hard-coded property name, so bindings refresh only for those properties
 * and only when the name string matches the property exactly. Each PictureUploadInfo can point
 * back to its owning PictureUpload through ParentData, which lets per-picture code reach shared
 * fields such as selectCount or errorMeg.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace photoMan.Common
{
    public  class PictureUpload:INotifyPropertyChanged
    {
        /// <summary>
        /// Two separate picture lists; a setter notifies only when the whole list is replaced,
        /// because List&lt;T&gt; raises no change events when items are added or removed.
        /// </summary>
        private List<PictureUploadInfo> _pictureInfo;
        private List<PictureUploadInfo> _pictureInfo_FTP;
        /// <summary>
        /// Product record for the upload; its property below raises no notification, so bound
        /// controls keep the old value if it is replaced after binding.
        /// </summary>
        private photoModel.GoodsRecevieServiceModel _productInfo;
        /// <summary>
        /// Text value with a default of "Gray"; it is exposed through titleColor and notifies on
        /// every assignment.
        /// </summary>
        private String _titleColor = "Gray";
        private string _errorMeg = "";
        /// <summary>
        /// Starts at zero and is never changed within this class; callers set it through
        /// selectCount, which notifies.
        /// </summary>
        private int _selectCount = 0;

        public PictureUpload()
        {


        }

        /// <summary>
        /// Plain accessor with no PropertyChanged call, unlike the other properties in this class.
        /// </summary>
        public photoModel.GoodsRecevieServiceModel productInfo
        {
            get { return _productInfo; }
            set { _productInfo = value; }
        }

        public String titleColor
        {
            get
            {
                return this._titleColor;
            }
            set
            {
                this._titleColor = value;
                if (PropertyChanged != null)
                {
                    // The event argument must match the property name exactly, or the binding
                    // ignores the change.
                    this.PropertyChanged(this, new PropertyChangedEventArgs("titleColor"));
                }
            }
        }
        public String errorMeg
        {
            get
            {
                return this._errorMeg;
            }
            set
            {
                this._errorMeg = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("errorMeg"));
                }
            }
        }
        public int selectCount
        {
            get
            {
                return this._selectCount;
            }
            set
            {
                // Notification fires on every assignment, even when the new count equals the old
                // one.
                this._selectCount = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("selectCount"));
                }
            }
        }

        public List<PictureUploadInfo> pictureInfo
        {
            get
            {
                return this._pictureInfo;
            }
            // Assigning a new list, even the same instance, notifies the view; editing the
            // existing list in place does not.
            set
            {
                this._pictureInfo = value;
                if (PropertyChanged!=null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("pictureInfo"));
                }
            }
        }
        public List<PictureUploadInfo> pictureInfo_FTP
        {
            get
            {
                return this._pictureInfo_FTP;
            }
            set
            {
                this._pictureInfo_FTP = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("pictureInfo_FTP"));
                }
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
    /// <summary>
    /// One picture entry: its image, URL, server id and check state, with notification on the
    /// check, main-picture, URL and status properties.
    /// </summary>
    public class PictureUploadInfo : INotifyPropertyChanged
    {
        private bool _isChecked;
        private bool _isMainPic;
        private string _picURL;
        private PictureUploadStatic _pictureUploadStatic;

        /// <summary>
        /// Auto-property with no notification, so a view bound to it sees only the value present
        /// when the binding first reads it.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage bitMapImage
        {
            get;
            set;
        }

        /// <summary>
        /// Back-reference to the owning PictureUpload; it is null unless the code that creates the
        /// entry sets it.
        /// </summary>
        public PictureUpload ParentData
        { 
            get; 
            set; 

        }

        public bool isChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("isChecked"));
                }
            }
        }

        public bool isMainPic
        {
            get
            {
                return this._isMainPic;
            }
            set
            {
                this._isMainPic= value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("isMainPic"));
                }
            }
        }

        public string picURL
        {
            get
            {
                return this._picURL;
            }
            set
            {
                this._picURL = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("picURL"));
                }
            }
        }


        /// <summary>
        /// Auto-property with no change notification.
        /// </summary>
        public string picSid { get; set; }

        /// <summary>
        /// 缩略图
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage PictureThumbnail { get; set; }

        public PictureUploadStatic pictureUploadStatic
        {
            get
            {
                return this._pictureUploadStatic;
            }
            set
            {
                this._pictureUploadStatic = value;
                if (PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("pictureUploadStatic"));
                }
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
