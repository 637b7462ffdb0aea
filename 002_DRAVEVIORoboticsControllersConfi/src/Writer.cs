using System;

namespace DRAVEVIO.Robotics.Controllers.Configuration
{
  /// <summary>
  /// Abstract base class for implementing a Cfg file writer.
  /// </summary>
  public abstract class Writer : IDisposable
  {
    /// <summary>
    /// Abstract base class constructor.
    /// </summary>
    protected Writer()
    {
    }

    /// <summary>
    /// See base documentation
    /// </summary>
    ~Writer()
    {
      // Called with false from the finalizer, so overrides skip flushing and managed clean-up
      // there.
      Dispose(false);
    }

    /// <summary>
    /// See base documentation
    /// </summary>
    public void Dispose()
    {
      // Disposing flushes whatever was written, whether or not the last type was closed.
      Dispose(true);
    }

    /// <summary>
    /// See base documentation
    /// </summary>
    public virtual void Flush()
    {
    }

    /// <summary>
    /// Write attribute with no value
    /// </summary>
    /// <param name="name"></param>
    public void WriteAttribute(string name)
    {
      WriteAttribute(name, null);
    }

    /// <summary>
    /// Write attribute with the specifed value
    /// </summary>
    /// <param name="name"></param>
    /// <param name="value"></param>
    public virtual void WriteAttribute(string name, string value)
    {
      // Overrides call the base first, so an out-of-order call throws before anything is written.
      ChangeState(State.Instance, State.Instance);
    }

    /// <summary>
    /// Write Cfg10 header
    /// </summary>
    /// <param name="domain"></param>
    /// <param name="version"></param>
    public virtual void WriteHeader(string domain, string version)
    {
      WriteHeader(domain, version, null, null);
    }

    /// <summary>
    /// Write Cfg10 header with system version
    /// </summary>
    /// <param name="domain"></param>
    /// <param name="cfgVersion"></param>
    /// <param name="ctrlLowVersion"></param>
    /// <param name="ctrlHighVersion"></param>
    public virtual void WriteHeader(string domain, string cfgVersion, string ctrlHighVersion, string ctrlLowVersion)
    {
      ChangeState(State.Initial, State.Body);
    }

    /// <summary>
    /// Write properties
    /// </summary>
    /// <param name="properties">Properties to write</param>
    public virtual void WriteProperties(string properties)
    {
      ChangeState(State.Body, State.Body);
    }

    /// <summary>
    /// Write an instance
    /// </summary>
    public virtual void WriteStartInstance()
    {
      ChangeState(State.Type, State.Instance);
    }

    /// <summary>
    /// Write end of an instance
    /// </summary>
    public virtual void WriteEndInstance()
    {
      ChangeState(State.Instance, State.Type);
    }

    /// <summary>
    /// Write a type
    /// </summary>
    /// <param name="name">Type name</param>
    public void WriteStartType(string name)
    {
      WriteStartType(name, null);
    }

    /// <summary>
    /// Write a type
    /// </summary>
    /// <param name="name">Type name</param>
    /// <param name="alias">Alias for the type</param>
    public virtual void WriteStartType(string name, string alias)
    {
      ChangeState(State.Body, State.Type);
    }

    /// <summary>
    /// Write end of type
    /// </summary>
    public virtual void WriteEndType()
    {
      ChangeState(State.Type, State.Body);
    }

    /// <summary>
    /// Transitions are: header Initial to Body; properties Body to Body; start type Body to Type;
    /// start instance Type to Instance; attributes Instance to Instance; end instance Instance to
    /// Type; end type Type to Body. A second header or an attribute outside an instance throws
    /// InvalidOperationException.
    /// </summary>
    private enum State
    {
      Initial,
      Body,
      Type,
      Instance
    };
    private State _state = State.Initial;

    /// <summary>
    /// Perform clean up.
    ///</summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        Flush();
      }
    }

    private void ChangeState(State expected, State @new)
    {
      // Every caller passes a pair from the table below, so a failure here means a call made in
      // the wrong state.
      if (_state != expected)
      {
        throw new InvalidOperationException();
      }

      bool valid =
        (((_state == State.Initial) && (@new == State.Body))
        || ((_state == State.Body) && (@new == State.Body))
        || ((_state == State.Body) && (@new == State.Type))
        || ((_state == State.Type) && (@new == State.Instance))
        || ((_state == State.Type) && (@new == State.Body))
        || ((_state == State.Instance) && (@new == State.Instance))
        || ((_state == State.Instance) && (@new == State.Type)));

      if (valid)
      {
        _state = @new;
      }
      else
      {
        throw new InvalidOperationException();
      }
    }
  }
}
