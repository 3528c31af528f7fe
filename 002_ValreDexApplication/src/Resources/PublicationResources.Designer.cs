namespace ValreDex.Application.Resources {
    using System.Reflection;
    
    
    /// <summary>
    ///   A classe de recurso de tipo de alta segurança para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str ou recompile o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PublicationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PublicationResources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ValreDex.Application.Resources.PublicationResources", typeof(PublicationResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos usando essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CanNotFindProductPublication {
            get {
                return ResourceManager.GetString("CanNotFindProductPublication", resourceCulture);
            }
        }
        
        internal static string CouldNotConnectWithService {
            get {
                return ResourceManager.GetString("CouldNotConnectWithService", resourceCulture);
            }
        }
        
        internal static string DivergentCustomer {
            get {
                return ResourceManager.GetString("DivergentCustomer", resourceCulture);
            }
        }
        
        internal static string InvalidComponent {
            get {
                return ResourceManager.GetString("InvalidComponent", resourceCulture);
            }
        }
        
        internal static string InvalidComponentType {
            get {
                return ResourceManager.GetString("InvalidComponentType", resourceCulture);
            }
        }
        
        internal static string MissingAccount {
            get {
                return ResourceManager.GetString("MissingAccount", resourceCulture);
            }
        }
        
        internal static string MissingAccountAddress {
            get {
                return ResourceManager.GetString("MissingAccountAddress", resourceCulture);
            }
        }
        
        internal static string MissingActiveContract {
            get {
                return ResourceManager.GetString("MissingActiveContract", resourceCulture);
            }
        }
        
        internal static string MissingComponent {
            get {
                return ResourceManager.GetString("MissingComponent", resourceCulture);
            }
        }
        
        internal static string MissingComponentType {
            get {
                return ResourceManager.GetString("MissingComponentType", resourceCulture);
            }
        }
        
        internal static string MissingLicenseProduct {
            get {
                return ResourceManager.GetString("MissingLicenseProduct", resourceCulture);
            }
        }
        
        internal static string MissingProductUseRight {
            get {
                return ResourceManager.GetString("MissingProductUseRight", resourceCulture);
            }
        }
        
        internal static string MissingProgramPublication {
            get {
                return ResourceManager.GetString("MissingProgramPublication", resourceCulture);
            }
        }
        
        internal static string MissingPublicationPackageItem {
            get {
                return ResourceManager.GetString("MissingPublicationPackageItem", resourceCulture);
            }
        }
        
        internal static string NotExistComponent {
            get {
                return ResourceManager.GetString("NotExistComponent", resourceCulture);
            }
        }
        
        internal static string NotInternalUser {
            get {
                return ResourceManager.GetString("NotInternalUser", resourceCulture);
            }
        }
        
        internal static string ParametersNotInformedCorrectly {
            get {
                return ResourceManager.GetString("ParametersNotInformedCorrectly", resourceCulture);
            }
        }

        internal static string Unauthorized {
            get {
                return ResourceManager.GetString("Unauthorized", resourceCulture);
            }
        }

        internal static string UnexpectedError {
            get {
                return ResourceManager.GetString("UnexpectedError", resourceCulture);
            }
        }
    }
}
