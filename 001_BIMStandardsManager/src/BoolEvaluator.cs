using System;
using System.Text;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Reflection;

namespace BIMStandardsManager
{
    /// <summary>
    /// This class is for Evaluating C# bool expression.
    /// 
    /// This class dynamically calls the C# compile and calls
    /// a Bool compilation method in the compiled assembly.
    /// </summary>
    public class BoolEvaluator
    {
        private string mExpression = null;
        private object mCompiledObj;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="expression">The C# expression.</param>
        public BoolEvaluator(string expression)
        {
            mExpression = expression;

            // compile it
            CSharpCodeProvider objCp = new CSharpCodeProvider();
            CompilerParameters cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add("System.dll");
            cp.GenerateExecutable = false;
            cp.GenerateInMemory = true;
            StringBuilder sSource = new StringBuilder();
            sSource.Append("using System; \n");
            sSource.Append("namespace MyTools { \n");
            sSource.Append("  public class MyEvaluator { \n");
            sSource.AppendFormat("    public bool EvalBool() ");
            sSource.Append("                  { ");
            // The expression is pasted verbatim into a method body that returns bool, so it must
            // be one C# expression of type bool that needs only System. For example, "3 > 2"
            // becomes return (3 > 2);.
            sSource.Append($"        return ({mExpression}); ");
            sSource.Append("                  }\n");
            sSource.Append("  }}");
            // invoke compilation
            CompilerResults cr = objCp.CompileAssemblyFromSource(cp, sSource.ToString());
            // Any compile error, including an expression that is not bool, is reported only as
            // EvaluatorException, without the compiler's messages.
            if (cr.Errors.HasErrors)
            {
                // there's a syntax error, announce the error
                throw new EvaluatorException(Resources.ExceptionResources.String_InappropriateCSExpression);
            }
            // no syntax error, proceed with producing an instance
            Assembly objAssembly = cr.CompiledAssembly;
            // This name must match the namespace and class written into the generated source
            // above.
            mCompiledObj = objAssembly.CreateInstance("MyTools.MyEvaluator");
        }

        /// <summary>
        /// Method to call to evaluate the expression.
        /// </summary>
        /// <returns>The false or true value.</returns>
        public bool Evaluate()
        {
            // get the method object
            Type objType = mCompiledObj.GetType();
            // This name must match the method generated in the constructor. Each call runs the
            // compiled expression again.
            MethodInfo mi = objType.GetMethod("EvalBool");
            // call it and return the results
            return (bool)mi.Invoke(mCompiledObj, null);
        }
    }
}
