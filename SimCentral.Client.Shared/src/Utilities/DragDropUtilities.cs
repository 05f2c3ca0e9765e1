/*
 * Stateless helpers for moving items by dragging within WPF ItemsControls. They read the
 * orientation from an item's parent, test the pointer against the system drag threshold and the
 * half of an item it lies in, pick an insert index from a position, and insert or remove items
 * directly in the Items collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Windows.Themes;
using SimCentral.Client.DataServices.Interfaces;
using Path = System.Windows.Shapes.Path;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SimCentral.Client.Shared.Utilities
{
    public static class DragDropUtilities
    {
        /// <summary>
        /// AllTypes hands out this same list instance, so any change made through it is seen by
        /// every caller.
        /// </summary>
        private static readonly List<Type> AllList = new List<Type>
                                                         {
                                                             typeof(Path),
                                                             typeof(Border),
                                                             typeof(TextBlock),
                                                             typeof(Grid),
                                                             typeof(ComboBox),
                                                             typeof(Rectangle),
                                                             typeof(ScrollChrome)
                                                         };

        public static List<Type> AllTypes
        {
            get
            {
                return AllList;
            }
        }
        /// <summary>
        /// Treats a null container as vertical. Otherwise it reads Orientation through dynamic
        /// binding on the visual parent, which must expose that property (as StackPanel does) or
        /// the lookup fails at run time.
        /// </summary>
        public static bool HasVerticalOrientation(DependencyObject itemContainer)
        {
            var hasVerticalOrientation = true;

            if (itemContainer != null)
            {
                dynamic parent = VisualTreeHelper.GetParent(itemContainer);
                hasVerticalOrientation = (parent.Orientation == Orientation.Vertical);
            }

            return hasVerticalOrientation;
        }

        /// <summary>
        /// A null item is ignored. Otherwise the index must lie between 0 and Items.Count
        /// inclusive.
        /// </summary>
        public static void InsertItemInItemsControl(ItemsControl itemsControl, object itemToInsert, int insertionIndex)
        {
            if (itemToInsert != null)
            {
                itemsControl.Items.Insert(insertionIndex, itemToInsert);
            }
        }

        /// <summary>
        /// Removes only the first matching occurrence. Returns its former index, or -1 when the
        /// item is null or absent.
        /// </summary>
        public static int RemoveItemFromItemsControl(ItemsControl itemsControl, object itemToRemove)
        {
            int removeItemIndex = -1;
            if (itemToRemove != null)
            {
                removeItemIndex = itemsControl.Items.IndexOf(itemToRemove);
                if (removeItemIndex != -1)
                {
                    itemsControl.Items.RemoveAt(removeItemIndex);
                }
            }
            return removeItemIndex;
        }

        /// <summary>
        /// The point must be relative to the container. For example, with a vertical orientation
        /// and ActualHeight 40, Y 19 is in the first half and Y 20 is not.
        /// </summary>
        public static bool IsInFirstHalf(FrameworkElement container, Point clickedPoint, bool hasVerticalOrientation)
        {
            if (hasVerticalOrientation)
            {
                return clickedPoint.Y < container.ActualHeight / 2;
            }
            else
            {
                return clickedPoint.X < container.ActualWidth / 2;
            }
        }

        /// <summary>
        /// True as soon as either axis reaches its system minimum drag distance, since the
        /// comparison includes equality.
        /// </summary>
        public static bool IsMovementBigEnough(Point initialMousePosition, Point currentPosition)
        {
            return (Math.Abs(currentPosition.X - initialMousePosition.X) >=
                    SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance);
        }

        /// <summary>
        /// For example, X 130 over width 50 floors to 2 and Y 30 over height 40 ceils to 1, giving
        /// index 2; with a count of 5 that is returned. A product of 0 or less, or one not below
        /// the count, appends at the end, so any X less than one item width goes last.
        /// </summary>
        public static int GetNewInsertIndex(Point positionRelativeToItemsControl, Size currentItem,
                                                 int targetItemsControlCount)
        {
            int newIndex = (Convert.ToInt32(Math.Floor(positionRelativeToItemsControl.X / currentItem.Width)
                * Math.Ceiling(positionRelativeToItemsControl.Y / currentItem.Height)));

            if (targetItemsControlCount > newIndex && newIndex > 0)
            {
                return newIndex;
            }
            else
            {
                return targetItemsControlCount;
            }
        }
    }
}
