using System.Reflection;

/// <summary>
/// Reads and writes the named property of target through reflection.
/// </summary>
public class PropertyInvoker<T>
{
	private readonly object _target;
	private readonly PropertyInfo _property;

	public PropertyInvoker(string propertyName, object target)
	{
		_target = target;
		_property = target.GetType().GetProperty(propertyName);
	}

	public T Property
	{
		get { return (T)_property.GetValue(_target, null); }
	}

	public void SetProperty(T value)
	{
		_property.SetValue(_target, value, null);
	}
}
