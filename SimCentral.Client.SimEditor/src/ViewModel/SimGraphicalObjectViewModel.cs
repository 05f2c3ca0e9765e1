using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a graphical object of the client model: position,
    /// size, rotation and flip are the graphical object's, and each change the diagram makes is
    /// written back to the object and queued for the server.
    /// </summary>
    internal abstract class SimGraphicalObjectViewModel : NotificationObjectMapper, ISimGraphicalObjectViewModel, IStyleManagement, IResetSize
    {
        private bool isSelected;
        private object parentGroup;
        private Point pivot = new Point(0.5, 0.5);
        private ObservableCollection<IAnnotation> annotations;
        private IEnumerable<IPort> ports;
        // Held untyped so that the node loads where WPF's drawing types are not at hand.
        private object shape;
        private NodeConstraints constraints = NodeConstraints.Rotatable;
        private AnnotationConstraints annotationConstraints = AnnotationConstraints.Select | AnnotationConstraints.Draggable;

        protected SimGraphicalObjectViewModel(IGraphicalObject graphicalObject, IServerWriter assignedWriter)
        {
            graphicalObject.ThrowIfNullArgument(nameof(graphicalObject));
            GraphicalObject = graphicalObject;
            AssignedWriter = assignedWriter;
            GraphicalObject.PropertyChanged += GraphicalObjectPropertyChanged;
        }

        /// <summary>
        /// Gets the graphical object the node shows.
        /// </summary>
        public IGraphicalObject GraphicalObject { get; }

        /// <summary>
        /// Gets the writer that sends the node's graphical changes to the server.
        /// </summary>
        protected IServerWriter AssignedWriter { get; }

        public abstract ISimObject SimObject { get; }

        public virtual string GraphicalObjectName => GraphicalObject.Name;

        public virtual string AutomationId => GraphicalObjectName;

        public virtual JObject ItemStatus => JObject.FromObject(new { GraphicalObjectName, GraphicalObject.OffsetX, GraphicalObject.OffsetY });

        #region INode

        public virtual object ID
        {
            get => GraphicalObject.Name;
            set { }
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public object ParentGroup
        {
            get => parentGroup;
            set => SetProperty(ref parentGroup, value);
        }

        /// <summary>
        /// Gets or sets what the diagram knows of the node while it shows it.
        /// </summary>
        public object Info { get; set; }

        public virtual double OffsetX
        {
            get => GraphicalObject.OffsetX;
            set => SetGraphical(GraphicalObject.OffsetX, value, v => GraphicalObject.OffsetX = v);
        }

        public virtual double OffsetY
        {
            get => GraphicalObject.OffsetY;
            set => SetGraphical(GraphicalObject.OffsetY, value, v => GraphicalObject.OffsetY = v);
        }

        public virtual double UnitWidth
        {
            get => GraphicalObject.Width;
            set => SetGraphical(GraphicalObject.Width, value, v => GraphicalObject.Width = v);
        }

        public virtual double UnitHeight
        {
            get => GraphicalObject.Height;
            set => SetGraphical(GraphicalObject.Height, value, v => GraphicalObject.Height = v);
        }

        public virtual double RotateAngle
        {
            get => GraphicalObject.RotateAngle;
            set => SetGraphical(GraphicalObject.RotateAngle, value, v => GraphicalObject.RotateAngle = v);
        }

        public Point Pivot
        {
            get => pivot;
            set => SetProperty(ref pivot, value);
        }

        /// <summary>
        /// Gets or sets the flip as the graphical object's FlipX and FlipY (-1 flipped, 1 not).
        /// </summary>
        public Flip Flip
        {
            get
            {
                var horizontal = GraphicalObject.FlipX < 0;
                var vertical = GraphicalObject.FlipY < 0;
                return horizontal && vertical ? Flip.Both : horizontal ? Flip.HorizontalFlip : vertical ? Flip.VerticalFlip : 0;
            }
            set
            {
                var flipX = value == Flip.HorizontalFlip || value == Flip.Both ? -1 : 1;
                var flipY = value == Flip.VerticalFlip || value == Flip.Both ? -1 : 1;
                if (flipX == GraphicalObject.FlipX && flipY == GraphicalObject.FlipY)
                {
                    return;
                }

                GraphicalObject.FlipX = flipX;
                GraphicalObject.FlipY = flipY;
                OnPropertyChanged();
                AssignedWriter?.QueueModelForGraphicalChange(GraphicalObject);
            }
        }

        /// <summary>
        /// Gets or sets the node's labels (the reset menu reads them as the node's label view models).
        /// </summary>
        public ObservableCollection<IAnnotation> Annotations
        {
            get => annotations;
            set => SetProperty(ref annotations, value);
        }

        object INode.Annotations
        {
            get => Annotations;
            set => Annotations = (ObservableCollection<IAnnotation>)value;
        }

        public IEnumerable<IPort> Ports
        {
            get => ports;
            set => SetProperty(ref ports, value);
        }

        #endregion INode

        /// <summary>
        /// Gets or sets what the node shows; by default the node itself.
        /// </summary>
        public virtual object Content
        {
            get => this;
            set { }
        }

        /// <summary>
        /// Gets or sets the outline of the node, in unit coordinates scaled to its size.
        /// </summary>
        public Geometry Shape
        {
            get => (Geometry)shape;
            set => SetProperty(ref shape, value);
        }

        /// <summary>
        /// The node's constraints, with the routing obstacle flag as the graphical object's obstacle setting gives it.
        /// </summary>
        public NodeConstraints Constraints
        {
            get => GraphicalObject.IsObstacle ? constraints | ModelConstraints.Obstacle : constraints & ~ModelConstraints.Obstacle;
            set => SetProperty(ref constraints, value);
        }

        /// <summary>
        /// Gets or sets what the user may do with the node's labels; pushed to each annotation.
        /// </summary>
        public AnnotationConstraints AnnotationConstraints
        {
            get => annotationConstraints;
            set
            {
                if (SetProperty(ref annotationConstraints, value))
                {
                    ApplyAnnotationConstraints();
                }
            }
        }

        /// <summary>
        /// Sets the node's labels, which take the node's annotation constraints.
        /// </summary>
        protected void SetAnnotations(ObservableCollection<IAnnotation> newAnnotations)
        {
            Annotations = newAnnotations;
            ApplyAnnotationConstraints();
        }

        private void ApplyAnnotationConstraints()
        {
            if (Annotations is ObservableCollection<IAnnotation> labels)
            {
                foreach (var label in labels)
                {
                    if (label is BaseBadgeAnnotationViewModel badge)
                    {
                        badge.Constraints = annotationConstraints;
                    }
                }
            }
        }

        private void SetGraphical(double current, double value, Action<double> assign, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (current.IsCloseTo(value))
            {
                return;
            }

            assign(value);
            OnPropertyChanged(propertyName);
            AssignedWriter?.QueueModelForGraphicalChange(GraphicalObject);
        }

        /// <summary>
        /// The graphical object's own names for what the node shows, as the node's properties.
        /// </summary>
        private void GraphicalObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "OffsetX":
                case "OffsetY":
                case "RotateAngle":
                    OnPropertyChanged(e.PropertyName);
                    break;
                case "Width":
                    OnPropertyChanged(nameof(UnitWidth));
                    break;
                case "Height":
                    OnPropertyChanged(nameof(UnitHeight));
                    break;
                case "FlipX":
                case "FlipY":
                    OnPropertyChanged(nameof(Flip));
                    break;
                case "IsObstacle":
                    OnPropertyChanged(nameof(Constraints));
                    break;
            }
        }

        #region IStyleManagement

        public virtual void FillColor(string appliedSelectedColor)
        {
            ApplyStyle(CommonConstants.FillColor.ModelFillColor.ToString(), appliedSelectedColor);
        }

        public virtual void ApplyFontStyle(string styleType, string selectedFontStyle)
        {
            ApplyStyle(styleType, selectedFontStyle);
        }

        public virtual void ApplyBorderStyle(string selectedBorderStyle)
        {
            ApplyStyle(CommonConstants.FillColor.ModelBorderlineStyle.ToString(), selectedBorderStyle);
        }

        public virtual void ApplyBorderColor(string selectedBorderColor)
        {
            ApplyStyle(CommonConstants.FillColor.ModelBorderColor.ToString(), selectedBorderColor);
        }

        public virtual void ApplyBorderThickness(string borderThickness)
        {
            ApplyStyle(CommonConstants.FillColor.ModelBorderSize.ToString(), borderThickness);
        }

        private void ApplyStyle(string styleName, string styleValue)
        {
            AssignedWriter?.QueueModelForGraphicalChange(GraphicalObject, styleName, styleValue);
        }

        #endregion IStyleManagement

        #region IResetSize

        public virtual bool IsSizeChanged()
        {
            return !GraphicalObject.Width.IsCloseTo(GraphicalObject.DefaultWidth) || !GraphicalObject.Height.IsCloseTo(GraphicalObject.DefaultHeight);
        }

        public virtual void ResetSize()
        {
            GraphicalObject.Width = GraphicalObject.DefaultWidth;
            GraphicalObject.Height = GraphicalObject.DefaultHeight;
            AssignedWriter?.QueueModelForGraphicalChange(GraphicalObject);
        }

        #endregion IResetSize

        #region Clean up

        public virtual void CleanUp()
        {
            GraphicalObject.PropertyChanged -= GraphicalObjectPropertyChanged;
        }

        public virtual void PostCleanUp()
        {
            Annotations = null;
            Ports = null;
        }

        public virtual void Dispose()
        {
            CleanUp();
            PostCleanUp();
        }

        #endregion Clean up
    }
}
