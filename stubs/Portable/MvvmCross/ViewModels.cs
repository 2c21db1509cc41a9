// Stand-in for MvvmCross 3's view model layer (Cirrious.MvvmCross.ViewModels): view models, navigation requests,
// commands, the application and its creatable types (see README).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Core;

namespace Cirrious.MvvmCross.Views
{
    /// <summary>What the platform registers to show view models and run work on its UI thread.</summary>
    public interface IMvxViewDispatcher : IMvxMainThreadDispatcher
    {
        bool ShowViewModel(Cirrious.MvvmCross.ViewModels.MvxViewModelRequest request);
        bool ChangePresentation(Cirrious.MvvmCross.ViewModels.MvxPresentationHint hint);
    }
}

namespace Cirrious.MvvmCross.ViewModels
{
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action)
        {
            if (Mvx.CanResolve<IMvxMainThreadDispatcher>())
                Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
            else
                action();
        }
    }

    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        void RaisePropertyChanged(PropertyChangedEventArgs args)
        {
            InvokeOnMainThread(() =>
            {
                var handler = PropertyChanged;
                if (handler != null)
                    handler(this, args);
            });
        }
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            return ShowViewModel(typeof(TViewModel), parameterValuesObject);
        }

        protected bool ShowViewModel(Type viewModelType, object parameterValuesObject = null)
        {
            var request = new MvxViewModelRequest(viewModelType, MvxViewModelRequest.ToDictionary(parameterValuesObject));
            return Mvx.Resolve<Cirrious.MvvmCross.Views.IMvxViewDispatcher>().ShowViewModel(request);
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return Mvx.Resolve<Cirrious.MvvmCross.Views.IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(viewModel));
        }
    }

    public abstract class MvxPresentationHint
    {
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void Start();
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }
    }

    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, string> parameterValues = null)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues ?? new Dictionary<string, string>();
        }

        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; private set; }

        /// <summary>A parameter object travels as its public properties, as strings, like a bundle.</summary>
        public static IDictionary<string, string> ToDictionary(object values)
        {
            var dict = new Dictionary<string, string>();
            if (values == null)
                return dict;
            foreach (var p in values.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead))
            {
                var v = p.GetValue(values);
                if (v != null)
                    dict[p.Name] = System.Convert.ToString(v, CultureInfo.InvariantCulture);
            }
            return dict;
        }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState);
    }

    /// <summary>Constructs the view model with injection, calls each Init with the request's values by name, then Start.</summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// savedState is ignored. The real loader reloads the view model from a saved state between
        /// its Init calls and Start.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, object savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            foreach (var init in request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init"))
            {
                var ps = init.GetParameters();
                if (ps.Length == 1 && !IsSimple(ps[0].ParameterType))
                    init.Invoke(viewModel, new[] { Fill(ps[0].ParameterType, request.ParameterValues) });
                else if (ps.All(p => request.ParameterValues.ContainsKey(p.Name) || p.HasDefaultValue))
                    init.Invoke(viewModel, ps.Select(p => Read(request.ParameterValues, p.Name, p.ParameterType, p.HasDefaultValue ? p.DefaultValue : null)).ToArray());
            }
            viewModel.Start();
            return viewModel;
        }

        static bool IsSimple(Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Guid) || t == typeof(decimal) || t == typeof(DateTime);
        }

        static object Fill(Type type, IDictionary<string, string> values)
        {
            var target = Activator.CreateInstance(type);
            foreach (var p in type.GetProperties().Where(p => p.CanWrite && values.ContainsKey(p.Name)))
                p.SetValue(target, Read(values, p.Name, p.PropertyType, null));
            return target;
        }

        static object Read(IDictionary<string, string> values, string name, Type type, object fallback)
        {
            string s;
            if (!values.TryGetValue(name, out s))
                return fallback;
            if (type == typeof(string))
                return s;
            if (type.IsEnum)
                return Enum.Parse(type, s);
            if (type == typeof(Guid))
                return Guid.Parse(s);
            return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }
    }

    public interface IMvxCommand : ICommand
    {
    }

    public class MvxCommand : IMvxCommand
    {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Never raised, because this stub has no RaiseCanExecuteChanged. The real MvxCommand has
        /// that method to tell bound views to ask CanExecute again.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) { return canExecute == null || canExecute(); }
        public void Execute(object parameter) { if (CanExecute(parameter)) execute(); }
    }

    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// A plain cast to T, so a string is not converted to a number, and a null parameter throws
        /// when T is a value type. The real command first converts the parameter to T.
        /// </summary>
        public bool CanExecute(object parameter) { return canExecute == null || canExecute((T)parameter); }
        public void Execute(object parameter) { if (CanExecute(parameter)) execute((T)parameter); }
    }

    public interface IMvxApplication
    {
        void Initialize();
        Type StartViewModelType { get; }
    }

    public abstract class MvxApplication : IMvxApplication
    {
        public Type StartViewModelType { get; private set; }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Only records the type here. The real method registers an IMvxAppStart with the
        /// container, and the platform uses it to show the first view model.
        /// </summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
        {
            StartViewModelType = typeof(TViewModel);
        }

        /// <summary>The concrete classes of the application's assembly.</summary>
        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }
    }

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.GetConstructors().Any());
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
        {
            return types.Where(t => t.Name.EndsWith(suffix));
        }

        public static IEnumerable<KeyValuePair<Type, Type>> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.SelectMany(t => t.GetInterfaces().Select(i => new KeyValuePair<Type, Type>(i, t)));
        }

        /// <summary>Each interface resolves to one instance of its class, made on first use.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<KeyValuePair<Type, Type>> pairs)
        {
            foreach (var group in pairs.GroupBy(p => p.Value))
            {
                var implementation = group.Key;
                var lazy = new Lazy<object>(() => Mvx.IocConstruct(implementation));
                foreach (var pair in group)
                    Mvx.Provider.RegisterSingleton(pair.Key, () => lazy.Value);
            }
        }
    }
}
