/*
 * Shows a copy of a data item, drawn through a DataTemplate at 0.7 opacity, on an adorner layer
 * above an element, and moves it by stored offsets. The constructor builds the single
 * ContentPresenter child and adds the adorner to the layer straight away. Reposition stores the
 * new offsets and asks the layer to update. WPF then calls GetDesiredTransform, which adds the
 * translation. Detach takes the adorner off the layer.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

#endregion

public sealed class DragAdorner : Adorner
{
    private readonly ContentPresenter _contentPresenter;
    private double _offsetLeft;
    private double _offsetTop;
    private AdornerLayer _layer;

    public DragAdorner(object adornedObject, DataTemplate adornTemplate, UIElement adornedElement,
        AdornerLayer layer) : base(adornedElement)
    {
        _layer = layer;

        _contentPresenter = new ContentPresenter();
        _contentPresenter.Content = adornedObject;
        _contentPresenter.ContentTemplate = adornTemplate;
        _contentPresenter.Opacity = 0.7;

        _layer.Add(this);
    }

    public void Reposition(double x, double y)
    {
        // The point is moved 1 left and 13 down, so Reposition(100, 50) puts the content's
        // top-left corner at (99, 63) in the adorned element's coordinates.
        _offsetLeft = x - 1.0;
        _offsetTop = y + 13.0;
        if (_layer != null)
        {
            _layer.Update(AdornedElement);
        }
    }

    protected override Size MeasureOverride(Size constraint)
    {
        _contentPresenter.Measure(constraint);
        return _contentPresenter.DesiredSize;
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        _contentPresenter.Arrange(new Rect(finalSize));
        return finalSize;
    }

    protected override Visual GetVisualChild(int index) { return _contentPresenter; }

    protected override int VisualChildrenCount { get { return 1; } }

    /// <summary>
    /// The offset is added after the base transform, so it is measured from the adorned element's
    /// own position.
    /// </summary>
    public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
    {
        var result = new GeneralTransformGroup();
        result.Children.Add(base.GetDesiredTransform(transform));
        result.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
        return result;
    }

    public void Detach()
    {
        _layer.Remove(this);
    }
}
